/*
 * A list row that shows one monster through its info widget and, when the monster is picked, a
 * badge with its one-based place in the selection.
 */
using UnityEngine;

public class MercSelectListItemWidget : MonoBehaviour
{
	public MonsterInfoWidget monsterInfoWidget;
	public GameObject selected;
	public UILabel labelSelectionIdx;

	Core.MonsterInfo _monster;

	public Core.MonsterInfo Monster { get { return _monster; } }

	public void Set(Core.MonsterInfo monster, int selectionIdx)
	{
		_monster = monster;
		monsterInfoWidget.Set(monster, false);
		SetSelectionIdx(selectionIdx);
	}

	public void SetSelectionIdx(int selectionIdx)
	{
		// -1 hides the badge; any other index shows one higher, so index 0 reads "1".
		if (selectionIdx == -1)
		{
			selected.SetActive(false);
		}
		else
		{
			selected.SetActive(true);
			labelSelectionIdx.text = (selectionIdx+1).ToString();
		}
	}
}
