/*
 * Shows or hides a title and description panel. It toggles the selected and notSelected objects,
 * or activates the widget itself when either of them is unset. Select can also anchor the panel
 * next to a target widget for a single frame.
 */
using UnityEngine;
using System.Collections;

public class SelectDescWidget : MonoBehaviour {

	public UILabel labelName;
	public UILabel labelDesc;
	
	public GameObject selected;
	public GameObject notSelected;

	private TweenReset _tweenReset;

	public void Select(string title, string desc, UIWidget anchorTarget = null, UIAnchor.Side anchorSide = UIAnchor.Side.Center, Vector2? anchorOffset = null)
	{
		// TweenReset is added on first use and reset on every Select call.
		if (_tweenReset == null) {
			_tweenReset = gameObject.AddComponent<TweenReset>();
		}
		if (_tweenReset) {
			_tweenReset.Reset();
		}

		if (selected != null && notSelected != null) {
			selected.SetActive(true);
			notSelected.SetActive(false);
		} else {
			gameObject.SetActive(true);
		}

		if (labelName != null) {
			labelName.text = title;
		}
		if (labelDesc != null) {
			labelDesc.text = desc;
		}

		UIAnchor anchor = GetComponent<UIAnchor>();
		if (anchor != null) {
			anchor.enabled = true;
			anchor.widgetContainer = anchorTarget;
			anchor.side = anchorSide;
			if (anchorOffset.HasValue) {
				Vector3 screenPos = UICamera.currentCamera.WorldToScreenPoint(anchorTarget.transform.position);
				float screenWidthHalf = UICamera.currentCamera.pixelWidth / 2f;
				// NGUI 버그로 인한 처리이다. (UIAnchor.cs)
				if (screenPos.x > screenWidthHalf) {
					anchor.pixelOffset = -anchorOffset.Value;
				} else {
					anchor.pixelOffset = anchorOffset.Value;
				}
			}
			// The anchor places the panel for one frame, then DisableAnchor switches it off after
			// the next yield so the panel keeps that position.
			StartCoroutine( DisableAnchor(anchor) );
		}
	}

	IEnumerator DisableAnchor(UIAnchor anchor)
	{
		yield return null;
		anchor.enabled = false;
	}

	public void Unselect()
	{
		if (selected != null && notSelected != null) {
			selected.SetActive(false);
			notSelected.SetActive(true);
		} else {
			gameObject.SetActive(false);
		}
	}
	
	void OnClick()
	{
	}
}
