/*
 * Mirrors a monster's locked flag on the attached checkbox. init fetches the checkbox lazily, so
 * Set works even before Start has run.
 */
using UnityEngine;

using Core;

[RequireComponent(typeof(UICheckbox))]
public class MonsterLockWidget : MonoBehaviour {

	private UICheckbox checkBox;

	// Use this for initialization
	void Start () {
		init ();
	}
	
	private void init(){
		if(checkBox == null){
			checkBox = GetComponent<UICheckbox> ();
		}
	}
	
	public void Set(MonsterInfo info){
		init ();
		
		checkBox.isChecked = info.isLocked;
		checkBox.onStateChange += OnStateChanged;
	}
	
	private void OnStateChanged(bool value) {
	}
}
