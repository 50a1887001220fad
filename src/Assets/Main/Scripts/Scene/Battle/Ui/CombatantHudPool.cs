/*
 * Keeps a stack of inactive CombatantHud objects under one lazily created UI-layer GameObject that
 * starts with 12 reserved. Get detaches and activates one, and Release parents it back and hides
 * it. Destroy drops the whole pool, so the next Instance access builds a fresh one.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatantHudPool : MonoBehaviour {
	static CombatantHudPool _instance;
	public static CombatantHudPool Instance {
		get {
			if(_instance == null) {
				_instance = new GameObject("CombatantHudPool").AddComponent<CombatantHudPool>();
				_instance.Init();
			}
			return _instance;
		}
	}

	public static void Destroy() {
		if(_instance == null) return;
		Object.Destroy(Instance.gameObject);
		_instance = null;
	}

	void Init() {
		gameObject.layer = LayerMask.NameToLayer("UI");
		Reserve(8 + 4);
	}

	void Reserve(int size) {
		for(int i=0; i<size; i++) {
			CombatantHud view = CombatantHud.CreateWithGameObject();
			view.transform.parent = transform;
			view.gameObject.SetActive(false);
			_pool.Push(view);
		}
	}

	Stack<CombatantHud> _pool = new Stack<CombatantHud>();

	const int PreferredReserve	= 6;
	const int ReservationValue	= 3;

	public CombatantHud Get() {
		// Refills only when fewer than 3 remain. With 2 left, 6 - 2 = 4 > 3, so 4 are made and the
		// stack is back to 6. Pop therefore never sees an empty stack.
		int reserveRequired	= PreferredReserve - _pool.Count;
		if(reserveRequired > ReservationValue) Reserve(reserveRequired);
		CombatantHud view = _pool.Pop();
		view.transform.parent = null;
		view.gameObject.SetActive(true);
		view.transform.localPosition = Vector3.zero;
		return view;
	}

	public void Release(CombatantHud hud) {
		hud.transform.parent = transform;
		hud.gameObject.SetActive(false);
		_pool.Push(hud);
	}
}
