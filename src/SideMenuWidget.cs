/*
 * Keeps one side-menu entry checked by index and switches to that entry's context.
 */
using UnityEngine;
using System.Collections.Generic;

public class SideMenuWidget : MonoBehaviour {

	private bool _init;
	private List<UICheckbox> _menus = new List<UICheckbox>();

	private void Init()
	{
		// The list is built once from direct children in hierarchy order, so indices follow child
		// order among the children that have a UICheckbox.
		if (_init) return;
		_init = true;

		// UI 에 배치할 때 관리하기 쉽도록 Parent 에 배치하고 자신은 목록만 만든다
		for(int i = 0; i < transform.childCount; ++i) {
			Transform child = transform.GetChild(i);
			UICheckbox check = child.GetComponent<UICheckbox>();
			if (check != null) {
				_menus.Add(check);
			}
		}
	}

	public void Select(int idx)
	{
		Init();
		// An out-of-range index unchecks every entry.
		for( int i = 0; i < _menus.Count; ++i) {
			if (i == idx) {
				_menus[i].isChecked = true;
				MenuContext context = _menus[i].GetComponent<MenuContext>();
				if (context != null) {
					context.ChangeContext();
				}
			} else {
				_menus[i].isChecked = false;
			}

		}
	}
}
