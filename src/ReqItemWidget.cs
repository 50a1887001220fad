/*
 * Displays an item row, either as a requirement or as a salvage yield, with icon, name and amount.
 * MarkStage opens the drop-source window for the stored item. An itemType of -1 leaves the display
 * unchanged but still stores the values.
 */
using UnityEngine;

public class ReqItemWidget : MonoBehaviour {

	public UILabel labelName;
	public UILabel labelAmount;
	public ItemIconWidget icon;

	public GameObject[] State = new GameObject[2];

	private int _itemType;
	private int _neededAmount;

	public void Set(int itemType, int neededAmount) {
		_itemType = itemType;
		_neededAmount = neededAmount;
		if (itemType != -1) {
			int amount = Session.Instance.teamInfo.countItem(itemType);
			icon.Set(itemType);
			labelName.text = ItemDescTool.BuildName(itemType, 1, true);
			// Shows owned over needed; for example, 3 owned of 5 needed reads 3/5.
			labelAmount.text = amount.ToString() + "/" + neededAmount.ToString();
			
			// 부족한 템
			if (State[0] != null) {
				// State[0] marks a shortfall and State[1] marks enough items, so exactly one of
				// them is shown.
				State[0].SetActive(!Session.Instance.teamInfo.hasItem(itemType, neededAmount));
			}
			
			// 갖고 있는 템
			if (State[1] != null) {
				State[1].SetActive(Session.Instance.teamInfo.hasItem(itemType, neededAmount));
			}
		}
	}

	public void SetAsSalvage(int itemType, int amount, bool showSign = true)
	{
		_itemType = itemType;
		_neededAmount = amount;
		if (itemType != -1) {
			int currentAmount = Session.Instance.teamInfo.countItem(itemType);
			icon.Set(itemType);
			labelName.text = ItemDescTool.BuildName(itemType, 1, true);
			// A salvage row shows only the gained amount and hides both state markers.
			labelAmount.text = showSign ? "+" + amount.ToString() : amount.ToString();
			
			// 부족한 템
			if (State[0] != null) {
				State[0].SetActive(false);
			}
			
			// 갖고 있는 템
			if (State[1] != null) {
				State[1].SetActive(false);
			}
		}
	}

	public void MarkStage()
	{
		// Opening drop sources is refused with an error notice when CheckPrevScenes reports
		// Tactics or Battle.
		if (SceneLoader.Instance.CheckPrevScenes( SceneType.Tactics )) {
			NoticeWindow.Show( Localizer.LT("code.reqitemwidget.cs.1"), NoticeWindow.NoticeType.Error );
			return;
		}

		if (SceneLoader.Instance.CheckPrevScenes( SceneType.Battle )) {
			NoticeWindow.Show( Localizer.LT("code.reqitemwidget.cs.2"), NoticeWindow.NoticeType.Error );
			return;
		}

		DropContextWindow.Show( DropItemType.ITEM, _itemType );
	}
}
