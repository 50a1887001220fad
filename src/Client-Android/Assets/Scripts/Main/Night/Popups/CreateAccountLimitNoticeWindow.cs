/*
 * Agreement popup shown before account creation. It loads the prefab, fills a label from the
 * UserProtocol text asset, and starts with the checkbox cleared and only the not-OK object
 * visible. OnCheck swaps the two objects to match the checkbox. OnOK clears the static instance,
 * runs the callback and destroys the popup.
 */
using UnityEngine;

public delegate void CreateAccountLimitNoticeWindowCallback();

public class CreateAccountLimitNoticeWindow : MonoBehaviour
{
	static CreateAccountLimitNoticeWindow instance;

	public static CreateAccountLimitNoticeWindow Instance {
		get { return instance; }
	}

	public static void Show (CreateAccountLimitNoticeWindowCallback callback)
	{
		GameObject obj = ResourceManager.LoadByPath ("Ui/_Prefab/Login/CreateAccountLimitNotice_Prefab");

		CreateAccountLimitNoticeWindow w = obj.GetComponent<CreateAccountLimitNoticeWindow> ();

		UIUtil.AttachToCamera (obj);
		
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		
		w.ShowWindow (callback);
	}

	public UICheckbox chkAgree;
	public GameObject ok;
	public GameObject notOk;
		
	void ShowWindow (CreateAccountLimitNoticeWindowCallback cb)
	{
		resultCallback = cb;

		TextAsset res = (TextAsset)Resources.Load ("Text/Localization/UserProtocol", typeof(TextAsset));
		// The UserProtocol text asset must exist under Resources, otherwise res is null here.
		detailsLabel.text = res.text;

		// Both the start state and the current state are cleared, so the box always opens
		// unchecked.
		chkAgree.startsChecked = false;
		chkAgree.isChecked = false;

		ok.SetActive (false);
		notOk.SetActive (true);

		instance = this;
	}

	public UILabel detailsLabel;

	void OnCheck ()
	{
		if (chkAgree.isChecked) {
			ok.SetActive (true);
			notOk.SetActive (false);
		} else {
			ok.SetActive (false);
			notOk.SetActive (true);
		}
	}
	
	private CreateAccountLimitNoticeWindowCallback resultCallback;
		
	private void OnOK ()
	{
		instance = null;

		// The callback runs before Destroy, so the next window is created while this one still
		// exists.
		resultCallback ();

		Destroy (gameObject);
	}
}
