/*
 * Checks a sign-up form in a fixed order: terms accepted, ID not empty, password not empty, and
 * both password fields equal. It stops at the first failed check with an error notice.
 */
using UnityEngine;
using LitJson;

public class ContractScene : MonoBehaviour
{
	public UIInput inputID;
	public UIInput inputPwd;
	public UIInput inputRePwd;
	public UICheckbox checkBoxAgree;

	private void CreateAccount()
	{
		string id = inputID.text;
		string pwd = inputPwd.text;
		string repwd = inputRePwd.text;

		if (checkBoxAgree.isChecked == false)
		{
			NoticeWindow.Show("이용 약관 동의를 하지 않았습니다.", NoticeWindow.NoticeType.Error);
			return;
		}

		if (id.Length == 0) 
		{
			NoticeWindow.Show("아이디를 입력해주세요.", NoticeWindow.NoticeType.Error);
			return;
		}

		if (pwd.Length == 0)
		{
			NoticeWindow.Show("비밀번호를 입력해주세요.", NoticeWindow.NoticeType.Error);
			return;
		}

		if (pwd != repwd)
		{
			NoticeWindow.Show("비밀번호가 동일하지 않습니다.", NoticeWindow.NoticeType.Error);
			return;
		}

		// On an OK response this stores the entered ID and password locally and loads the login
		// scene; it returns true only for OK.
		GameRequestCallback responseCallback = (responseType, response) =>
		{
			if (responseType == ResponseType.OK)
			{
				LocalSaveData.UserID = id;
				LocalSaveData.UserPassword = pwd;
				SceneLoader.Instance.Load(SceneType.Login);
                return true;
			}
			return false;
		};

		MessageWindowCallback resultCallback = delegate(MessageWindowResultType result)
		{
			if (result == MessageWindowResultType.Confirm)
			{
			}
		};

		string message = string.Format("", id);
		MessageWindow.Show(message, resultCallback);
	}
}
