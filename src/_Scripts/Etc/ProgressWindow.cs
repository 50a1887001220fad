/*
 * Shows and hides a waiting popup built from the pooled "WaitingConnection_Prefab" and attached to
 * the camera. The static Show overloads and Hide share one lazily found or created component,
 * which keeps at most one reused window. ShowStandalone and ShowExclusive return a separate window
 * that the caller must destroy. While an exclusive window is set, every Show overload does
 * nothing, but Hide does not check it.
 */
using UnityEngine;

public class ProgressWindow : MonoBehaviour {

	private static GameObject _exclusiveWindow = null;

	private GameObject _mActiveProgressWnd = null;
	private string _mMsg;

	static private ProgressWindow _mInstance = null;
	/// <summary>
	/// Uses a component already in the scene if there is one, otherwise creates a new GameObject
	/// for it, and caches it in the static field.
	/// </summary>
	static private ProgressWindow Instance {
		get {
			if (_mInstance == null) {
				_mInstance = FindObjectOfType(typeof(ProgressWindow)) as ProgressWindow;
				if (_mInstance == null) {
					GameObject go = new GameObject("ProgressWindow");
					_mInstance = go.AddComponent<ProgressWindow>();
				}
			}

			return _mInstance;
		}
	}

	public static GameObject ShowStandalone(string msg) {
		return CreateWindow(msg);
	}

	public static GameObject ShowExclusive(string msg) {
		GameObject instantiated = CreateWindow(msg);
		_exclusiveWindow = instantiated;
		return instantiated;
	}

	public static void HideExclusive(GameObject obj) {
		if (_exclusiveWindow == obj) {
			_exclusiveWindow = null;
		}
		Destroy(obj);
	}

	public static void Show() {
		if (_exclusiveWindow != null) {
			return;
		}

		Instance.ShowProgress(string.Empty);
	}

	public static void Show(RequestType requestType) {
		if (_exclusiveWindow != null) {
			return;
		}

		// An enum value named Foo gives "RequestType_Foo"; when localize returns the id unchanged,
		// an empty message is passed, so the label keeps its current text.
		string stringId = string.Format("RequestType_{0}", requestType.ToString());
		string msg = StringResourceManager.localize(stringId, true);

		// 스트링 아이디가 없으면 .. 그냥 일반 메세지..
		Instance.ShowProgress(stringId == msg ? "" : msg);
	}

	public static void Show(string msg) {
		if (_exclusiveWindow != null) {
			return;
		}
		Instance.ShowProgress(msg);
	}

	public static void Hide() {
		Instance.HideProgress();
	}

	public bool IsActive { get { return _mActiveProgressWnd != null; } }

	/// <summary>
	/// If a window already exists it is reused, and an empty msg keeps the label's current text and
	/// copies it into _mMsg.
	/// </summary>
	private void ShowProgress(string msg) {
		_mMsg = msg;

		if(_mActiveProgressWnd != null) {
			UILabel label = _mActiveProgressWnd.GetComponentInChildren<UILabel>();
			if (label != null) {
				if (!string.IsNullOrEmpty(msg)) {
					label.text = _mMsg;
				} else {
					_mMsg = label.text;
				}
			}
		} else {
			_mActiveProgressWnd = CreateWindow(msg);
		}
	}

	private static GameObject CreateWindow(string msg) {
		GameObject instantiated = GlobalPrefabPool.Instance.Get("WaitingConnection_Prefab");
		UIUtil.AttachToCamera(instantiated);
		PopUpHelper ph = instantiated.GetComponent<PopUpHelper>();
		if (ph != null) {
			ph.Reposition();
		}
		SetMessage(instantiated, msg);
		return instantiated;
	}

	/// <summary>
	/// Only the first UILabel among the children is set, and an empty or null msg leaves its text
	/// as it is.
	/// </summary>
	public static void SetMessage(GameObject obj, string msg) {
		UILabel progLabel = obj.GetComponentInChildren<UILabel>();
		if (!string.IsNullOrEmpty(msg)) {
			progLabel.text = msg;
		}
	}

	private void HideProgress() {
		if (_mActiveProgressWnd == null) {
			return;
		}

		GameObject obj = _mActiveProgressWnd;
		// The field is cleared before Destroy, so IsActive reads false at once even though Unity
		// removes the object later.
		_mActiveProgressWnd = null;
		Destroy(obj);

		_mMsg = string.Empty;
	}
}
