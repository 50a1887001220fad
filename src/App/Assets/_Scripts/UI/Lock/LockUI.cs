/*
 * Shows either the locked or the unlocked set of objects for one unlock type, rechecks every time
 * the component is enabled, and records the result in state.
 */
using UnityEngine;
using System.Collections.Generic;

public class LockUI : MonoBehaviour {
	public Core.UnlockType type;
	public string localstringkey;
	public List<GameObject> lockedUI;
	public List<GameObject> unlockedUI;
	
	public bool state;
	
	void OnEnable() {
		Invalidate();	
	}
	
	public void Invalidate() {
		bool locked = UnlockHelper.IsLocked(type);
		
		// A LockUITarget is added only where none exists; an existing one keeps its own type and
		// key.
		lockedUI.ForEach (ui => {
			LockUITarget target = ui.GetComponent<LockUITarget>();
			if(target == null) {
				target = ui.AddComponent<LockUITarget>();
				target.type = type;
				target.localstringkey = localstringkey;
			}

			ui.SetActive(locked);
		});
		
		unlockedUI.ForEach (ui => {
			ui.SetActive(!locked);
		});
		
		state = locked;
	}
}
