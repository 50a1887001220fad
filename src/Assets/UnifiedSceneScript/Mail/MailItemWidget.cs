/*
 * Fills one mail-list row with sender, title, remaining keep time and a new marker. Read opens the
 * popup that matches the mail type.
 */
using UnityEngine;
using Core;

public class MailItemWidget : MonoBehaviour
{
	public UILabel labelSender;
	public UILabel labelTitle;
	public UILabel labelRemainTime;
	public GameObject newMark;

	MailSchema _mail;
	
	public void Set(MailSchema mail)
	{
		_mail = mail;

		if (string.IsNullOrEmpty(mail.sender))
			labelSender.text = Localizer.LT("code.mailitemwidget.cs.1");
		else
			labelSender.text = mail.sender;

		labelTitle.text = MailDescTool.BuildTitle(mail);

		// The uid's first eight characters are parsed as hex and multiplied by 1000, e.g.
		// "0000000a" gives 10000; this value is compared with server ticks.
		string hex = mail.mailUid.Substring(0, 8);
		long msec = long.Parse(hex, System.Globalization.NumberStyles.HexNumber) * 1000;
		
		long currentTick = TimeUtil.GetCurrentServerTick();
		int expireTime = BalanceManager.getTeamParameter().mailKeepTime;
		// Remaining time is the keep time minus the mail's age, currentTick - msec.
		long remainTime = expireTime - (currentTick - msec);
		labelRemainTime.text = string.Format(Localizer.LT("code.mailitemwidget.cs.2"), TimeUtil.GetRemainTimeString(remainTime));

		// Mails whose value is at or before the check time that MailScene kept when it opened get
		// no new marker.
		if (msec <= MailScene.Instance.LastMailCheckTimeTick)
			newMark.SetActive(false);
		else
			newMark.SetActive(true);
	}

	void Read()
	{
		// Mail types not listed here do nothing on read.
		switch ((MailType)_mail.mailType)
		{
		case MailType.Gift: MailWindow.Show(_mail); break;
		case MailType.Message: MessageReadWindow.Show(_mail); break;
		case MailType.MentorSystemEvent: MessageReadWindow.Show(_mail); break;
		case MailType.RequestFriend: MailAddFriendWindow.Show(_mail); break;
		case MailType.InviteToGuild: GuildInviteMessageWindow.Show(_mail); break;
		case MailType.RequestMentor: MailAddMenteeWindow.Show(_mail); break;
		}
	}
}
