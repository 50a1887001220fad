/*
 * Passes a monster to the inner info widget along with false, then asks the mark grid, when one is
 * present, to reposition its children.
 */
using Core;
using UnityEngine;

public class MonsterOverviewWidget : MonoBehaviour {
	public MonsterInfoWidget MonsterInfoWidget;
	public UIGrid MarkGrid;
	
	public void Set(MonsterInfo monsterInfo) {
		this.MonsterInfoWidget.Set(monsterInfo, false);
		if (MarkGrid != null) {
			MarkGrid.repositionNow = true;
		}
	}

	public void Invalidate() {
		this.MonsterInfoWidget.Invalidate(false);
		if (MarkGrid != null) {
			MarkGrid.repositionNow = true;
		}
	}
}
