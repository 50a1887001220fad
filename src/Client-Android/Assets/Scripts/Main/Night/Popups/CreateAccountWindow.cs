/*
 * Account creation popup. Show first opens the limit notice and only builds this window once that
 * notice is accepted. ShowWindow proposes an id made of the platform prefix plus 13 random digits.
 * Ok checks the password, hides the window and asks for confirmation. On yes it sends the create
 * request and, on success, saves the server's credentials and closes with cancelled false. Cancel
 * closes with cancelled true.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public delegate void CreateAccountWindowCallback(bool cancelled);

public class CreateAccountWindow : MonoBehaviour 
{
	static CreateAccountWindow instance;
	
	public static CreateAccountWindow Instance {
		get { return instance; }
	}

	public static void Show(CreateAccountWindowCallback callback) 
	{
		CreateAccountLimitNoticeWindow.Show(() => {

			GameObject obj = ResourceManager.LoadByPath("Ui/_Prefab/Login/Login_CreateID_Prefab");

			CreateAccountWindow w = obj.GetComponent<CreateAccountWindow>();
			
			UIUtil.AttachToCamera(obj);
			
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			
			w.ShowWindow(callback);

		});
	}

	public UILabel labelId;
	public UILabel labelPw;
		
	void ShowWindow(CreateAccountWindowCallback cb) 
	{
		resultCallback = cb;
				
		string id = PlatformUtil.GetAccountIdPrefix ();

		for (int i = 0; i < 13; ++i) {
			// Range with int bounds excludes the upper bound, so each appended value is a digit
			// from 0 to 9.
			id += UnityEngine.Random.Range (0, 10);
		}

		labelId.text = id;

		instance = this;
	}
	
	public void Ok() 
	{
		// The password must be 6 to 12 ASCII letters or digits; "abc123" passes, while "abc12" and
		// "abc_123" fail.
		Regex regex = new Regex("^[a-zA-Z0-9]{6,12}$");
		if (!regex.IsMatch(labelPw.text))
		{
			NoticeWindow.Show(Localizer.LT("code.createaccountwindow.cs.1"), NoticeWindow.NoticeType.Error);
			return;
		}

		gameObject.SetActive(false);

		AccountConfirmWindow.Show(labelId.text, labelPw.text, (bool yes) => {
			// The window is shown again whether the confirmation was accepted or not.
			gameObject.SetActive(true);
			if (yes) {
				GameRequestCallback gameCb = (ResponseType responseType, LitJson.JsonData data) => {
					if (responseType == ResponseType.OK) {
						string userId = data["userId"].ToString();
						string password = data["password"].ToString();
						// The userId and password returned by the server are saved, not the values
						// in the labels.
						LocalSaveData.UserID = userId;
						LocalSaveData.UserPassword = password;
						Close(false);
						return true;
					} else {
						return false;
					}
				};
				GameClient.Instance.CreateAccount(labelId.text, labelPw.text, gameCb);
			}
		});
	}
		
	public void Cancel() 
	{
		Close(true);
	}
		
	private CreateAccountWindowCallback resultCallback;
		
	private void Close(bool cancelled) 
	{
		// resultCallback runs before instance is cleared and the object destroyed.
		resultCallback(cancelled);
		
		instance = null;		
		
		DestroyObject(gameObject);
	}
}
