/*
 * A popup for changing the account password. It checks both fields locally, asks the user to
 * confirm through AccountConfirmWindow, and then sends the change to the server. Only a successful
 * reply stores the new password in LocalSaveData and closes the popup.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class ChangePasswordWindow : MonoBehaviour
{
	/// <summary>
	/// Set in ShowWindow and cleared in Close, so Instance is non-null only while the popup exists.
	/// </summary>
	private static ChangePasswordWindow instance = null;
	public UILabel labelOldPw;
	public UILabel labelNewPw;

	public static ChangePasswordWindow Instance
	{
		get { return instance; }
	}

	public static void Show()
	{
		GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/Login/Login_ChangePW_Prefab");

		ChangePasswordWindow window = go.GetComponent<ChangePasswordWindow>();
		UIUtil.AttachToCamera(go);

		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		window.ShowWindow();
	}

	void ShowWindow()
	{
		instance = this;
	}

	public void Ok()
	{
		// Both the old and the new password must be 6 to 12 ASCII letters or digits; anything else
		// stops before any request is sent.
		Regex reg = new Regex(@"^[a-zA-Z0-9]{6,12}$");
		if (reg.IsMatch(labelOldPw.text) == false
		    || reg.IsMatch(labelNewPw.text) == false)
		{
			NoticeWindow.Show( Localizer.LT("code.changepasswordwindow.cs.1"), NoticeWindow.NoticeType.Error);
			return;
		}
		// The popup is hidden while the confirmation window is up and shown again whatever the
		// user answers.
		gameObject.SetActive(false);
		AccountConfirmWindow.Show(Session.Instance.UserId, labelNewPw.text, delegate(bool yes)
		{
			gameObject.SetActive(true);
			if (yes)
			{
				GameRequestCallback callback = new GameRequestCallback((responseType, data) =>
				{
					if (responseType == ResponseType.OK)
					{
						// The new password is saved locally only after the server accepts the
						// change.
						LocalSaveData.UserPassword = labelNewPw.text;
						NoticeWindow.Show(Localizer.LT("code.changepasswordwindow.cs.2"), NoticeWindow.NoticeType.Info);
						Close();
						return true;
					}
					string msg = GameClient.GetSpecifiedErrorMsg(responseType, data);
					// A "WrongPw" error gets its own message; every other failure shares a generic
					// one, and the popup stays open so the user can retry.
					if (msg == "WrongPw")
					{
						NoticeWindow.Show(Localizer.LT("code.changepasswordwindow.cs.3"), NoticeWindow.NoticeType.Error);
					}
					else
					{
						NoticeWindow.Show( Localizer.LT("code.changepasswordwindow.cs.4"), NoticeWindow.NoticeType.Error);
					}
					return true;
				});
				GameClient.Instance.ChangeAccountPassword(labelOldPw.text, labelNewPw.text, callback);
			}
		});
	}

	public void Close()
	{
		instance = null;
		DestroyObject(gameObject);
	}
}
