/*
 * Shows a guild invitation carried by a mail. Show loads the window object, parents it to the UI
 * camera with a reset transform, and fills it from the mail through Set. Accept, Reject and
 * VisitGuildRoom each ask for confirmation first and act only on OK. All three paths end in Close,
 * which clears the static instance and destroys the window.
 */
using UnityEngine;

public class GuildInviteMessageWindow : MonoBehaviour
{
	public UILabel labelSender;
	public UILabel labelGuildName;
	public GuildMarkWidget guildMarkWidget;
	
	static GuildInviteMessageWindow instance;
	public static GuildInviteMessageWindow Instance { get { return instance; } }
	
	/// <summary>
	/// Mail kept from Set so the confirmation callbacks can pass it to MailScene or read its guild
	/// name.
	/// </summary>
	MailSchema mMail;
	
	public static void Show(MailSchema mail)
	{
		GameObject prefab = ResourceManager.LoadByPath(@"Ui/_Prefab/_Guild/GuildInviteMessageWindow_Prefab");
		GuildInviteMessageWindow window = prefab.GetComponent<GuildInviteMessageWindow>();
		UIUtil.AttachToCamera(prefab);
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		
		window.Set(mail);
	}
	
	void Set(MailSchema mail)
	{
		mMail = mail;
		labelSender.text = mail.sender;
		labelGuildName.text = string.Format(Localizer.LT("code.guildinvitemessagewindow.cs.1"), mail.guildName);
		guildMarkWidget.Set(mail.guildMark, true, false);
		instance = this;
	}
	
	void Accept()
	{
		MessageWindow.Show(Localizer.LT("code.guildinvitemessagewindow.cs.2"),
			delegate(MessageWindowResultType result) {
				if (result == MessageWindowResultType.OK) {
					// The second argument carries the answer: true here, false in the Reject path.
					MailScene.Instance.ConfirmMail(mMail, true);
					Close();
				}
			}
		);
	}
	
	void Reject()
	{
		MessageWindow.Show(Localizer.LT("code.guildinvitemessagewindow.cs.3"),
			delegate(MessageWindowResultType result) {
				if (result == MessageWindowResultType.OK) {
					MailScene.Instance.ConfirmMail(mMail, false);
					Close();
				}
			}
		);
	}
	
	public void VisitGuildRoom()
	{
		MessageWindow.Show(Localizer.LT("code.guildinvitemessagewindow.cs.4"), 
			delegate(MessageWindowResultType result) {
				if (result == MessageWindowResultType.OK)
				{
					Close();
					var param = SceneParam.NewInstance<GuildSceneParam>();
					param.entryPoint = GuildSceneParam.EntryPoint.GuildMain;
					param.entryGuildName = mMail.guildName;
					SceneLoader.Instance.Load(SceneType.Guild, null);
				}
			}
		);
	}
	
	public void Close()
	{
		instance = null;
		Destroy(gameObject);
	}
}
