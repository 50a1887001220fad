/*
 * Shows a popup that asks whether to save tactics. Show loads the popup object, parents it to the
 * camera, resets its position and scale, and stores the caller's callback. Save, DontSave and
 * Close each pass their result to that callback, then clear the static instance and destroy the
 * popup.
 */
using UnityEngine;
using Core;

public class EditTacticsConfirmWindow : MonoBehaviour {

	public enum CallbackResult {
		Save,
		DontSave,
		Close
	}
	public delegate void CallbackDelegate(CallbackResult result);

	private static EditTacticsConfirmWindow instance;
	public static EditTacticsConfirmWindow Instance {
		get {
			return instance;
		}
	}
	
	private CallbackDelegate resultCallback;
	
	public static EditTacticsConfirmWindow Show(CallbackDelegate callback)
	{
		GameObject prefab = ResourceManager.LoadByPath("Ui/_Prefab/Formation/Notice_TacticsSave_Prefab");

		EditTacticsConfirmWindow window = prefab.GetComponent<EditTacticsConfirmWindow>();
		
		UIUtil.AttachToCamera(prefab);
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		
		window.ShowWindow(callback);
		
		return window;
	}
	
	private void ShowWindow(CallbackDelegate cb)
	{
		resultCallback = cb;
		
		// Instance refers to the popup only while it is open; each of the three result methods
		// sets it back to null.
		instance = this;
		GameEventManager.Instance.OnShowMessageWindow();
	}
	
	private void Save()
	{
		resultCallback(CallbackResult.Save);
		
		instance = null;
		DestroyObject(gameObject);
	}
	
	private void DontSave()
	{
		resultCallback(CallbackResult.DontSave);

		instance = null;
		DestroyObject(gameObject);
	}
	
	public void Close()
	{
		resultCallback(CallbackResult.Close);

		instance = null;
		DestroyObject(gameObject);
	}
}
