// Stand-in for NGUI HUD Text: HUDRoot (the object that holds the HUD), HUDText (the clock of the floating texts)
// and UIFollowTarget (keeps an interface object over a 3D target).
using System.Collections.Generic;
using UnityEngine;

public class HUDRoot : MonoBehaviour
{
	public static GameObject Instance;

	void Awake() { Instance = gameObject; }
	void OnDestroy() { if (Instance == gameObject) Instance = null; }
}

public class HUDText : MonoBehaviour
{
	// Shared by every floating text: a pause, and the speed they run at.
	public static bool Pause;
	public static float TimeScale = 1f;
}

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;
	public float heightOffset;
	public float zDepth;
	List<GameObject> mIsolated = new List<GameObject>();
	List<GameObject> mHidden = new List<GameObject>();

	// Children that manage their own showing: the others are hidden while the target is off screen.
	public void AddIsolateChild(GameObject child) { if (child != null) mIsolated.Add(child); }

	void LateUpdate()
	{
		if (target == null) return;
		if (gameCamera == null) gameCamera = Camera.main;
		if (uiCamera == null) uiCamera = UICamera.mainCamera;
		if (gameCamera == null || uiCamera == null) return;

		Vector3 pos = gameCamera.WorldToViewportPoint(target.position + new Vector3(0f, heightOffset, 0f));
		bool visible = (gameCamera.isOrthoGraphic || pos.z > 0f) && pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f;
		if (visible)
		{
			transform.position = uiCamera.ViewportToWorldPoint(pos);
			Vector3 local = transform.localPosition;
			transform.localPosition = new Vector3((float)System.Math.Round(local.x), (float)System.Math.Round(local.y), zDepth);
		}
		for (int i = 0; i < transform.childCount; ++i)
		{
			GameObject go = transform.GetChild(i).gameObject;
			if (mIsolated.Contains(go)) continue;
			if (!visible && go.activeSelf) { go.SetActive(false); mHidden.Add(go); }
			else if (visible && mHidden.Remove(go)) go.SetActive(true);
		}
	}
}
