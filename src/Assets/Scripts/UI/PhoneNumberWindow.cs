/*
 * Collects a phone number, checks that it is non-empty and holds only digits, asks the player to
 * confirm it, then sends it to the server. Show loads the window prefab, attaches it to the camera
 * and stores the caller's callback. The callback receives true after a successful save, or false
 * when the player confirms closing without a number. While a confirmation box is open the window
 * is hidden, and it is shown again on No or when the request fails.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class PhoneNumberWindow : MonoBehaviour {
	public UIInput inputNumber;

	private PhoneNumberWindowCallback resultCallback = null;


	public static void Show(PhoneNumberWindowCallback callback) {
		
		GameObject prefab = ResourceManager.LoadByPath("Ui/_Prefab/PopUpWindow/PhoneNumberWindowWidget");
		PhoneNumberWindow window = prefab.GetComponent<PhoneNumberWindow>();
		UIUtil.AttachToCamera(prefab);
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		window.ShowWindow(callback);
	}
	
	void ShowWindow(PhoneNumberWindowCallback cb) {
		resultCallback = cb;
	}

	void OnOK()	{
		if (string.IsNullOrEmpty (inputNumber.text)) {
			NoticeWindow.Show("전화번호를 입력해주십시오.", NoticeWindow.NoticeType.Error);
			return;
		}
		// The pattern matches any non-digit character, so input such as 010-1234 is rejected while
		// 0101234 passes.
		if (Regex.IsMatch (inputNumber.text, @"[^0-9]")) {
			NoticeWindow.Show("숫자만 입력 가능합니다.", NoticeWindow.NoticeType.Error);
			return;
		}

		MessageWindowCallback cb = delegate(MessageWindowResultType resultType) {
			if (resultType == MessageWindowResultType.Yes) {
				GameRequestCallback gcb = delegate(ResponseType responseType, LitJson.JsonData data) {
					if(responseType == ResponseType.OK) {
						// The session copy is updated only after the server reports OK, and before
						// the caller is told and the window is destroyed.
						Session.Instance.teamInfo.phoneNumber = inputNumber.text;
						resultCallback(true);
						Destroy(this.gameObject);
						return true;
					} else {
						this.gameObject.SetActive(true);
						return false;
					}
				};
				
				GameClient.Instance.SetPhoneNumber(inputNumber.text, gcb);
			} else
				this.gameObject.SetActive(true);
		};
		
		string msg = string.Format ("아래 전화번호로 쿠폰을 받으시겠습니까?");
		this.gameObject.SetActive (false);
		MessageWindow.ShowWithSubMessage(msg, inputNumber.text, cb, true);

	}
	
	void OnCancel()	{
		MessageWindowCallback cb = delegate(MessageWindowResultType resultType) {
			if (resultType == MessageWindowResultType.Yes) {
				resultCallback(false);
				Destroy(this.gameObject);
			} else
				this.gameObject.SetActive(true);
		};
		
		this.gameObject.SetActive (false);
		MessageWindow.Show ("전화번호를 입력하지 않으실 경우 쿠폰을 받으실 수 없습니다.\n\n그래도 창을 닫으시겠습니까?", cb);
	}
}
