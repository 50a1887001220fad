/*
 * Builds the scrollable list of member ranking rows. Set clears the grid, spawns a row per entry,
 * and routes clicks to Select, and a coroutine lays out the grid one frame later. Select
 * highlights one row at a time, and a second click on a row that is not the player's offers to
 * view that team.
 */
using UnityEngine;
using Core;
using LitJson;
using System.Collections;
using System.Collections.Generic;

public class RaidMemberRankListWidget : MonoBehaviour {
  public GameObject contentsPrefab;
  public UIGrid contentsGrid;
  public GameObject noItem;
  RaidMemberRankItemWidget _selectedItem;

  public void Set(List<RaidMemberRankInfo> rankList, bool scrollOnMyRank = false) {
    Clear();

    float scrollValue = 0.0f;

    for (int i = 0; i < rankList.Count; ++i) {
      RaidMemberRankInfo info = rankList[i];
      GameObject item = NGUITools.AddChild(contentsGrid.gameObject, contentsPrefab);
      item.name = i.ToString();

      RaidMemberRankItemWidget itemWidget = item.GetComponent<RaidMemberRankItemWidget>();
      itemWidget.Set(info, info.teamName == Session.Instance.TeamName);

      UIUtil.BindButtonMessage(item, gameObject, "Select");

      // Only lists longer than six rows scroll, to the player's row index divided by the row
      // count. For example, index 5 of 20 gives 0.25, and the last matching row wins.
      if (scrollOnMyRank == true && rankList.Count > 6 && info.teamName == Session.Instance.TeamName) {
        scrollValue = (float)i / (float)rankList.Count;
      }
    }

    noItem.SetActive(rankList.Count == 0);

    contentsGrid.repositionNow = true;

    StartCoroutine(RepositionGrid(contentsGrid, scrollValue));
  }

  public void Clear() {
    UnityHelper.DestroyAllChilds(contentsGrid.gameObject);
  }

  /// <summary>
  /// Waits one frame, then resets the panel, lays out the grid, and sets the scroll position.
  /// </summary>
  IEnumerator RepositionGrid(UIGrid grid, float scrollValue) {
    yield return null;

    UIDraggablePanel panel = grid.transform.parent.gameObject.GetComponentInChildren<UIDraggablePanel>();
    panel.ResetPosition();

    grid.Reposition();
    panel.verticalScrollBar.scrollValue = scrollValue;
  }

  void Select(GameObject obj) {
    // A second click on the selected row, if it is not the player's own, asks for confirmation. On
    // Ok, it loads the friend camp scene for that team with raid tactics.
    if (obj != null
        && _selectedItem != null
        && obj == _selectedItem.gameObject
        && !_selectedItem.IsMyRecord) {
      MessageWindow.Show(Localizer.LT("code.colosseumranklistwidget.cs.1"), delegate(MessageWindowResultType result) {
        if (result != MessageWindowResultType.Ok) {
          return;
        }

        FriendCampSceneParam param = SceneParam.Instance<FriendCampSceneParam>();
        param.TeamName      = _selectedItem.TeamName;
        param.TacticsType   = TeamInfoTacticsType.Raid;
        SceneLoader.Instance.Load(SceneType.FriendCamp);
      });
      return;
    }

    if (_selectedItem != null) {
      _selectedItem.Unselect();
    }

    if (obj) {
      _selectedItem = obj.GetComponent<RaidMemberRankItemWidget>() as RaidMemberRankItemWidget;
    }
    else {
      _selectedItem = null;
    }

    if (_selectedItem != null) {
      _selectedItem.Select();
    }
  }
}
