/*
 * Builds the scrolling rank list with one item widget per SurvivalRankInfo, each bound to send
 * Select back to this widget. A first tap on a row highlights it. Tapping the highlighted row
 * again asks whether to visit that team's camp, unless the row is the player's own.
 */
using UnityEngine;
using Core;
using System.Collections.Generic;
using LitJson;

public class SurvivalRankListWidget : MonoBehaviour {



	public GameObject ItemPrefab;
	public UIGrid RankList;
	public GameObject Empty;
	public UIScrollBar VerticalScrollBar;


	private SurvivalRankItemWidget _selectedItem = null;
	
	public void Load(List<SurvivalRankInfo> rankList) {
		// An empty list hides this widget and shows the empty placeholder instead.
		if (rankList.Count == 0) {
			gameObject.SetActive(false);
			Empty.SetActive(true);
			return;
		}
		
		gameObject.SetActive(true);
		Empty.SetActive(false);
		
		UnityHelper.DestroyAllChilds(RankList.gameObject);

		float scrollValue = 0;
		for (int i = 0; i < rankList.Count; ++i) {
			SurvivalRankInfo rankInfo = rankList[i];
			GameObject childRecordObject = NGUITools.AddChild(RankList.gameObject, ItemPrefab);
			childRecordObject.name = i.ToString();
			
			SurvivalRankItemWidget widget = childRecordObject.GetComponent<SurvivalRankItemWidget>();
			widget.Set(rankInfo);

			UIUtil.BindButtonMessage(childRecordObject, gameObject, "Select");

			// Scrolls toward the player's row when the list has more than 6 rows and that row is
			// not first. For example, index 10 of 30 gives about 0.333.
			if (i>0 && rankInfo.teamName == Session.Instance.TeamName && rankList.Count > 6) {
				scrollValue = i/(float)rankList.Count;
			}

		}
		RankList.Reposition();
		
		VerticalScrollBar.scrollValue = scrollValue;

		// Passing null clears any earlier highlight after the rows are rebuilt.
		Select(null);
	}

	private void Select(GameObject obj) {
		// A second tap on the already selected row opens the camp prompt instead of reselecting
		// it, except on the player's own row.
		if (obj != null && _selectedItem != null && obj == _selectedItem.gameObject) {
			if (_selectedItem.IsMyRecord == false) {
				VisitCamp();
				return;
			}
		}

		if (_selectedItem != null) {
			_selectedItem.Unselect();
		}
		
		_selectedItem = obj ? obj.GetComponent<SurvivalRankItemWidget>() : null;

		if (_selectedItem != null) {
			_selectedItem.Select();
		}
	}

	private void VisitCamp() {
		MessageWindow.Show(Localizer.LT("code.survivalranklistwidget.cs.1"),
		                   delegate(MessageWindowResultType result) {
			if (result != MessageWindowResultType.OK) return;
			
			// The camp scene receives the selected team's name and the Survival tactics type
			// through the shared parameter instance before it loads.
			FriendCampSceneParam param = SceneParam.Instance<FriendCampSceneParam>();
			param.TeamName = _selectedItem.TeamName;
			param.TacticsType = TeamInfoTacticsType.Survival;
			
			SceneLoader.Instance.Load(SceneType.FriendCamp, null);		//친구야영지 씬으로 보낸다.
		});
	}
}
