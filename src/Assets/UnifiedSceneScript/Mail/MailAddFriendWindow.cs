/*
 * Popup for a friend-request mail. Show instantiates the prefab under the UI camera and passes in
 * the mail. Set looks up the sender's friend info to fill the item widget. Accept and Reject
 * confirm the mail through MailScene with the matching flag and then destroy the popup, which also
 * clears the static Instance.
 */
using UnityEngine;
using LitJson;

public class MailAddFriendWindow : MonoBehaviour
{
	static MailAddFriendWindow instance;
	public static MailAddFriendWindow Instance { get { return instance; } }

	MailSchema mMail;
	public FriendItemWidget friendItemWidget;

	public static void Show(MailSchema mail)
	{
        GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/Mail/Mail_FriendAdd_Prefab");
		UIUtil.AttachToCamera(go);
        go.GetComponent<MailAddFriendWindow>().Set(mail);
    }	

	void Set(MailSchema mail)
	{
		mMail = mail;

		GameClient.Instance.FindFriendInfo(mail.sender, delegate (ResponseType responseType, JsonData data) {
            if (responseType == ResponseType.OK)
            {
                FriendSchema friend = Serialize.deserializeFromJson<FriendSchema>(data["friendInfo"]);
                friendItemWidget.Set(friend);
                return true;
            }
            else if (responseType == ResponseType.BadRequest)
            {
                // A BadRequest lookup declines the mail at once with accept false, closes the
                // popup and shows an error notice instead of the sender.
                MailScene.Instance.ConfirmMail(mMail, false);
                Close();

                NoticeWindow.Show(Localizer.LT("code.mailaddfriendwindow.cs.1"), NoticeWindow.NoticeType.Error);
                return true;
            }
            return false;
        });

        instance = this;
	}

	void Accept()
	{
		MailScene.Instance.ConfirmMail(mMail, true);
		Close ();
	}
	public void Reject()
	{
		MailScene.Instance.ConfirmMail(mMail, false);
		Close ();
	}

	void Close()
	{
		instance = null;
		Destroy(this.gameObject);
	}
}
