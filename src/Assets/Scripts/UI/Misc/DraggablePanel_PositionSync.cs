/*
 * Mirrors one panel's scrolling onto a target panel along a single axis. Update decides each frame
 * whether a sync is needed: while this panel is pressed, on the frame after release, while its
 * spring runs or momentum remains, on the frame after the spring stops, and once after a target
 * change. Sync copies that axis of this panel's clip range and local position onto the target.
 * Nothing is copied while the target itself is pressed.
 */
using UnityEngine;

/// <summary>
/// Helper script that keeps a target draggable panel in step with this one
/// along the chosen direction: the target's clip region and position follow this panel's.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Examples/Draggable Panel Sync")]
public class DraggablePanel_PositionSync : MonoBehaviour
{
	public GameObject target;
	public SyncDirection direction = SyncDirection.Horizontal;
    
	UIPanel mMyPanel;
	Transform mMyTransform;
	/// <summary>
	/// Stays set after release so that one more Sync runs on the first frame the panel is no longer
	/// pressed.
	/// </summary>
	bool mWasPressed = false;

	UIPanel mTargetPanel;
	Transform mTargetTransform;

	/// <summary>
	/// Raised by SetTarget so the next idle Update aligns the new target once, without waiting for
	/// a drag.
	/// </summary>
	bool mDirty = false;

	/// <summary>
	/// Lets one last Sync run on the frame after the spring panel turns off, catching its final
	/// position.
	/// </summary>
	bool mWasSpring = false;
	UIDraggablePanel mMyDraggablePanel;
	SpringPanel mMySpringPanel;
	UIDraggablePanel mTargetDraggablePanel;

	void Start ()
	{
		mMyPanel = GetComponent<UIPanel>();
		mMyTransform = transform;
		SetTarget(target);
	}

	public void SetTarget(GameObject newTarget)
	{
		target = newTarget;

		if (target != null)
		{
			mTargetPanel = target.GetComponent<UIPanel>();
			mTargetTransform = target.transform;
			mTargetDraggablePanel = target.GetComponent<UIDraggablePanel>();;
		}

		mDirty = true;
	}

	void Update ()
	{
		if (mMyDraggablePanel == null)
		{
			mMyDraggablePanel = GetComponent<UIDraggablePanel>();
		} 

		if (mMySpringPanel == null) 
		{
			mMySpringPanel = GetComponent<SpringPanel>();
		}
        
		// Without a draggable panel there is nothing to follow, so the component turns itself off.
		if (mMyDraggablePanel == null) 
		{
			enabled = false;
			return;
		}

		// Skipping while the target is held keeps this panel from overwriting a drag made on the
		// target.
		if (mTargetDraggablePanel && mTargetDraggablePanel.isPressed) 
		{
			return;
		}

		if (mMyDraggablePanel.isPressed) 
		{
			Sync();
			mWasPressed = true;
		} else if (mWasPressed) {
			Sync();
			mWasPressed = false;
		} else if (mMySpringPanel != null && mMySpringPanel.enabled) {
			Sync();
			mWasSpring = true;
		} else if (mMyDraggablePanel.currentMomentum.sqrMagnitude > 0) {
			Sync();
		} else if (mWasSpring) {
			Sync();
			mWasSpring = false;

		}
	else if (mDirty)
		{
			Sync();
			mDirty = false;
		}
	}

	private void Sync()
	{
		if (mTargetPanel == null) return;

		// Both the clip range and the local position are copied for the chosen axis. The other
		// axis of the target is left as it was.
		if (direction == SyncDirection.Vertical) 
		{
			Vector4 otherTargetClip = mTargetPanel.clipRange;
			otherTargetClip.y = mMyPanel.clipRange.y;
			mTargetPanel.clipRange = otherTargetClip;
			
			Vector3 otherTargetPos = mTargetTransform.transform.localPosition;
			otherTargetPos.y = mMyTransform.localPosition.y;
			mTargetTransform.transform.localPosition = otherTargetPos;
		}
		else if (direction == SyncDirection.Horizontal) 
		{
			Vector4 otherTargetClip = mTargetPanel.clipRange;
			otherTargetClip.x = mMyPanel.clipRange.x;
			mTargetPanel.clipRange = otherTargetClip;
			
			Vector3 otherTargetPos = mTargetTransform.transform.localPosition;
			otherTargetPos.x = mMyTransform.localPosition.x;
			mTargetTransform.transform.localPosition = otherTargetPos;
		}
	}
}
