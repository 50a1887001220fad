/*
 * Keeps the chosen monster sort type, announces each change through onSortTypeChanged and ticks
 * the matching button.
 */
using JsonFx.Json;
using UnityEngine;

public class MonsterSortWidget : MonoBehaviour {
	public enum SortType{
		Grade,
		Level,
		BattlePower,
		MagicAttr,
		AdventureTactics,
		ColosseumTactics,
		SurvivalTactics,
	}

	public class OnSortTypeChanged : UnityEngine.Events.UnityEvent<SortType> {}
	public UICheckbox[] sortBtns;
	public SortType selected = SortType.Grade;
	public OnSortTypeChanged onSortTypeChanged = new OnSortTypeChanged();
	
	void SortByLevel() {
		Select(SortType.Level);
	}
	
	void SortByBattlePower() {
		Select(SortType.BattlePower);
	}
	
	void SortByGrade() {
		Select(SortType.Grade);
	}

	void SortByMagicAttr() {
		Select(SortType.MagicAttr);
	}
	
	void Close() {
		this.gameObject.SetActive(false);
	}
	
	public void Select(SortType type) {
		this.selected = type;
		onSortTypeChanged.Invoke(type);
		Invalidate();
	}

	void Invalidate() {
		// Button i is ticked only when i equals the numeric value of selected, so sortBtns must
		// follow the SortType order.
		for (int i = 0; i < sortBtns.Length; ++i) {
			sortBtns[i].isChecked = (i == (int)selected);
		}
	}

	public static string GetSortTypeName(SortType sortType) {
		// Builds the key from the enum name, such as sorttype_Level.
		return Localizer.LT("sorttype_" + sortType.ToString());
	}
}
