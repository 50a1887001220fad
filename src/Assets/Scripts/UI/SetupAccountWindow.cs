/*
 * Asks the player to set a password for an existing account id. ShouldSetupAccount answers true
 * when the locally saved password is 32 or more characters long. Ok validates the new password and
 * hides the window while AccountConfirmWindow asks for confirmation, then sends the old and new
 * passwords. On success it stores the new password locally, calls the caller's callback and
 * destroys the window.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class SetupAccountWindow : MonoBehaviour {
	private static SetupAccountWindow instance;
	public UILabel labelId;
	public UILabel labelPw;
	
	SetupAccountWindowCallback resultCallback = null;

	public static SetupAccountWindow Instance { get { return instance; } }

	public static bool ShouldSetupAccount() {
		if(LocalSaveData.UserPassword.Length < 32) {
			return false;
		}
		
		return true;
	}

	public static void Show(SetupAccountWindowCallback callback) {

		GameObject prefab = ResourceManager.LoadByPath("Ui/_Prefab/Login/Login_SetupID_Prefab");
		SetupAccountWindow window = prefab.GetComponent<SetupAccountWindow>();
		UIUtil.AttachToCamera(prefab);
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		window.ShowWindow(callback);
	}
	
	void ShowWindow(SetupAccountWindowCallback cb) {
		resultCallback = cb;
		labelId.text = Session.Instance.UserId;

		instance = this;
	}
	
	public void Ok() {
		// Six to twelve ASCII letters or digits: abc123 passes, while abc12 and abc_123 fail.
		Regex validation = new Regex("^[a-zA-Z0-9]{6,12}$");
		if (!validation.IsMatch(labelPw.text)) {
			NoticeWindow.Show(Localizer.LT("code.setupaccountwindow.cs.1"), NoticeWindow.NoticeType.Error);
			return;
		}

		gameObject.SetActive(false);  
		AccountConfirmWindow.Show(labelId.text, labelPw.text, delegate(bool yes) {
			gameObject.SetActive(true);
			if(yes) {
				GameRequestCallback callback = delegate(ResponseType responseType, LitJson.JsonData data) {
					if(responseType == ResponseType.OK) {
						LocalSaveData.UserPassword = labelPw.text;
						Close ();
                        return true;
					}
					
					return false;
				};
				
				// The saved password is read before the success handler replaces it, so the old
				// value is sent as the current one.
				GameClient.Instance.ChangeAccountPassword(LocalSaveData.UserPassword, labelPw.text, callback);
			}
		});
	}

	/// <summary>
	/// Cancel only shows a notice; the window stays open.
	/// </summary>
	public void Cancel() {
		NoticeWindow.Show(Localizer.LT("code.setupaccountwindow.cs.2"), NoticeWindow.NoticeType.Error);
	}
	
	void Close() {
		resultCallback();
		instance = null;
		Destroy(this.gameObject);
	}
}
