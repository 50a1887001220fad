/*
 * Scrolls a set of draggable panels page by page at a fixed speed, and shows the prev and next
 * buttons only while the scroll bar can still move that way. Each frame, a pressed panel cancels
 * the move. Otherwise the first panel moves by speed times frame time until the remaining distance
 * is used up. A panel pulled back by its bounds also ends the move.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(UIScrollBar))]
public class MoveScrollTarget : MonoBehaviour
{
	public List<UIDraggablePanel> dragables;

	private List<MoveScrollBtn> btns = new List<MoveScrollBtn>();

	public float[] pages;

	public float speed = 1000f;
	float epsilon = 0.01f;

	private UIScrollBar scrollbar;

	private Vector3 dir;
	private float remainDist = 0;
	private bool moving = false;

	void Start()
	{
		scrollbar = GetComponent<UIScrollBar>();
	}

	void Update()
	{
		UpdateBtns();

		foreach(var dragable in dragables) {
			if(dragable.isPressed) {
				moving = false;
			}
		}

		if(!moving) return;

		float moveAmount = speed * Time.deltaTime;
		// Clamps the last step to what remains. For example, speed 1000 at 0.02 s gives 20, but
		// with 12 left the panel moves 12 and stops.
		if(moveAmount >= remainDist) {
			moveAmount = remainDist;
			moving = false;
		}
		remainDist -= moveAmount;
		Vector3 delta = moveAmount * dir;
		dragables[0].MoveRelative(delta);
		foreach(var dragable in dragables) {
			// 변경된 upstream에서는 RestrictWithBounds가 충분하지 않음.
			// 현재 draggable의 위치값이 최소,최대치를 벗어났는지에 대한 판정을 하고 있는데, 모멘텀을 가지고 있는 상태에서는 벗어날 수가 없기 때문.
			// 강제적으로 바운드 체크를 수행
			if(dragable.RestrictWithinBounds(true)) {
				moving = false;
			}
		}
	}

	void UpdateBtns() {

		//fix : epsilon beyond the margin
		//when scrollbar.scrollValue is 0, btn showed.
		bool prevEnabled = scrollbar.scrollValue >= epsilon;
		// Hides prev when the scroll value is within epsilon of 0, and next when it is within
		// epsilon of 1.
		bool nextEnabled = scrollbar.scrollValue <= (1f-epsilon);

		foreach(var btn in btns) {
			bool enabled = btn.next ? nextEnabled : prevEnabled;
			btn.gameObject.SetActive(enabled);
		}
	}

	private void Move(float start, float target) {
		Vector3 delta = new Vector3(0, target - start, 0);
		dir = delta.normalized;
		remainDist = delta.magnitude;
		moving = true;
	}

	public void MovePrev(){
		float current = dragables[0].transform.localPosition.y;
		// Scans pages from the end to find the nearest page below the current position, which
		// assumes pages is in ascending order. MoveNext scans upward for the nearest page above.
		for(int i = pages.Length - 1 ; i >= 0 ; i--) {
			float target = pages[i];
			if(target < current - epsilon) {
				Move(current, target);
				break;
			}
		}
	}
	public void MoveNext(){
		float current = dragables[0].transform.localPosition.y;
		for(int i = 0 ; i < pages.Length ; i++) {
			float target = pages[i];
			if(target > current + epsilon) {
				Move(current, target);
				break;
			}
		}
	}

	internal void AddBtn(MoveScrollBtn moveScrollBtn) {
		btns.Add(moveScrollBtn);
	}
}
