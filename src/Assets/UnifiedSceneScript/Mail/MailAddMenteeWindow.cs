/*
 * Popup for a mentor-request mail, built like the friend-request popup but from its own prefab.
 * Show creates it under the UI camera and passes the mail. Set fills the item widget from a lookup
 * of the sender. Accept or Reject confirm the mail through MailScene before destroying the popup
 * and clearing Instance.
 */
using UnityEngine;
using LitJson;

public class MailAddMenteeWindow : MonoBehaviour
{
	static MailAddMenteeWindow instance;
	public static MailAddMenteeWindow Instance { get { return instance; } }

	MailSchema mMail;
	public FriendItemWidget friendItemWidget;

	public static void Show(MailSchema mail)
	{
        GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/Mail/Mail_MenteeAdd_Prefab");
		UIUtil.AttachToCamera(go);
        go.GetComponent<MailAddMenteeWindow>().Set(mail);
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
                // If the sender lookup returns BadRequest, the request is declined, the popup
                // closes and an error notice replaces the sender display.
                MailScene.Instance.ConfirmMail(mMail, false);
                Close();

                NoticeWindow.Show(Localizer.LT("code.mailaddmenteewindow.cs.1"), NoticeWindow.NoticeType.Error);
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
