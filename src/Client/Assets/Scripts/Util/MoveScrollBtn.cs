/*
 * A prev or next button that registers with its target at start and, when clicked, asks the target
 * to scroll one page in that direction.
 */
using UnityEngine;

public class MoveScrollBtn : MonoBehaviour
{
	public MoveScrollTarget target;
	public bool next;

	void Start() {
		target.AddBtn(this);
	}

	void OnClick() {
		if(next) {
			target.MoveNext();
		} else {
			target.MovePrev();
		}
	}
}
