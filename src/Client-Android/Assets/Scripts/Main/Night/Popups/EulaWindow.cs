/*
 * Terms popup that requires two checkboxes. The OK object is shown only while both are checked.
 * OnOK saves the agreement flag in LocalSaveData, clears the static instance, runs the callback
 * and destroys the popup.
 */
using LitJson;
using UnityEngine;

public delegate void EulaWindowCallback();

public class EulaWindow : MonoBehaviour
{
	static EulaWindow instance;

	public static EulaWindow Instance {
		get { return instance; }
	}

	public static void Show (EulaWindowCallback callback)
	{
		GameObject obj = ResourceManager.LoadByPath ("Ui/_Prefab/Login/AccessTerms_Prefab");
		
		EulaWindow w = obj.GetComponent<EulaWindow> ();
		
		UIUtil.AttachToCamera (obj);
		
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		
		w.ShowWindow (callback);
	}

	public UICheckbox chkAgreeEula;
	public UICheckbox chkAgreePrivacy;

	public GameObject ok;
	public GameObject notOk;

	void ShowWindow (EulaWindowCallback cb)
	{
		resultCallback = cb;

		// Both boxes reset their start and current state, so the popup always opens with nothing
		// agreed.
		chkAgreeEula.startsChecked = false;
		chkAgreePrivacy.startsChecked = false;

		chkAgreeEula.isChecked = false;
		chkAgreePrivacy.isChecked = false;

		ok.SetActive (false);
		notOk.SetActive (true);

		instance = this;
	}

	void OnCheck ()
	{
		// Agreement needs both boxes; unchecking either one hides OK again.
		if (chkAgreeEula.isChecked && chkAgreePrivacy.isChecked) {
			ok.SetActive (true);
			notOk.SetActive (false);
		} else {
			ok.SetActive (false);
			notOk.SetActive (true);
		}
	}

	private EulaWindowCallback resultCallback;

	private void OnOK ()
	{
		instance = null;
		
		// The flag is saved before the callback, so code run by the callback already sees the
		// agreement.
		LocalSaveData.IsEulaAgreed = true;
		
		resultCallback ();
		
		Destroy (gameObject);
	}
}
