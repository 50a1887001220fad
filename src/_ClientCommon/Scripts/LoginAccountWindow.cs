/*
 * Asks for an account id and password, verifies them with the server and reports the outcome
 * through a callback. Show loads the prefab and stores the callback. Ok or Cancel end in Close,
 * which passes true when cancelled and false after a successful login.
 */
using UnityEngine;
using System;

public class LoginAccountWindow : MonoBehaviour
{
	private static LoginAccountWindow instance;
	public static LoginAccountWindow Instance
	{
		get{ return instance; }
	}
	
	public UILabel labelId;
	public UILabel labelPw;
	
	private LoginAccountWindowCallback resultCallback;
	
	public static void Show(LoginAccountWindowCallback callback)
	{
		GameObject obj = ResourceManager.LoadByPath("Ui/_Prefab/Login/Login_LoginID_Prefab");
		LoginAccountWindow window = obj.GetComponent<LoginAccountWindow>();
		UIUtil.AttachToCamera(obj);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		window.ShowWindow(callback);
	}
	
	private void ShowWindow(LoginAccountWindowCallback cb)
	{
		resultCallback = cb;
		instance = this;
	}

	public void Ok()
	{
		// The id is upper-cased before it is sent and before it is saved.
		var id = labelId.text.ToUpper();

		GameRequestCallback callback = delegate( ResponseType responseType, LitJson.JsonData data ) {
			if ( responseType == ResponseType.OK )
			{
				LocalSaveData.UserID = id;
				LocalSaveData.UserPassword = labelPw.text;
				Close(false);
                return true;
            }
			
			string errMsg = GameClient.GetSpecifiedErrorMsg( responseType, data );
			// A wrong id or password shows an error notice and leaves the window open; every other
			// error returns false.
			if ( errMsg == "WrongId" || errMsg == "WrongPw" )
			{
				NoticeWindow.Show( Localizer.LT( "code.loginaccountwindow.cs.1" ), NoticeWindow.NoticeType.Error );
				return true;
			}
			
			return false;
		};
		
		GameClient.Instance.VerifyAccount( id, labelPw.text, callback );
	}
	
	public void Cancel()
	{
		Close(true);
	}
	
	private void Close(bool cancelled)
	{
		// resultCallback is called without a null check, so Show needs a non-null callback.
		resultCallback(cancelled);
		instance = null;
		DestroyObject (gameObject);
	}
}
