/*
 * Builds the scrollable list of guild ranking rows. Set clears the grid, spawns one row per entry,
 * routes each row's click to Select, and then starts a coroutine that lays out the grid one frame
 * later and scrolls it. Select keeps a single highlighted row, and a second click on that row
 * offers to open the guild.
 */
using UnityEngine;
using Core;
using LitJson;
using System.Collections;
using System.Collections.Generic;

public class RaidGuildRankListWidget : MonoBehaviour {
  public GameObject contentsPrefab;
  public UIGrid contentsGrid;
  public GameObject noItem;
  /// <summary>
  /// The highlighted row. It is null until a row is clicked, or after Select is called with no
  /// object.
  /// </summary>
  RaidGuildRankItemWidget _selectedItem;

  public void Set(List<RaidGuildRankInfo> rankList, int raidType, bool scrollOnMyRank = false) {
    Clear();

    float scrollValue = 0.0f;

    for (int i = 0; i < rankList.Count; ++i) {
      RaidGuildRankInfo info = rankList[i];
      GameObject item = NGUITools.AddChild(contentsGrid.gameObject, contentsPrefab);
      item.name = i.ToString();

      RaidGuildRankItemWidget itemWidget = item.GetComponent<RaidGuildRankItemWidget>();
      itemWidget.Set(info, RaidDescTool.getRepulseCount(raidType, info.totalDamage),
                           (info.guildName == Session.Instance.teamInfo.joinGuildName));

      UIUtil.BindButtonMessage(item, gameObject, "Select");

      // Scrolling is used only when there are more than six rows. The fraction is the row index
      // divided by the row count, so the player's guild at index 10 of 30 gives 0.333. If several
      // rows match, the last one wins.
      if (scrollOnMyRank == true && rankList.Count > 6 && info.guildName == Session.Instance.teamInfo.joinGuildName) {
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
  /// Waits one frame. Then it resets the panel found under the grid's parent, lays out the grid,
  /// and only after that sets the scroll bar position.
  /// </summary>
  IEnumerator RepositionGrid(UIGrid grid, float scrollValue) {
    yield return null;

    UIDraggablePanel panel = grid.transform.parent.gameObject.GetComponentInChildren<UIDraggablePanel>();
    panel.ResetPosition();

    grid.Reposition();
    panel.verticalScrollBar.scrollValue = scrollValue;
  }

  void Select(GameObject obj) {
    // A click on the row that is already selected opens a confirmation, unless the row is the
    // player's own guild. On Ok, the guild scene loads for that guild and the selection is left
    // unchanged.
    if (obj != null
        && _selectedItem != null
        && obj == _selectedItem.gameObject
        && !_selectedItem.IsMyRecord) {
      string msg = string.Format(Localizer.LT("code.raidguildranklistwidget.cs.1"), _selectedItem.GuildName);
      MessageWindow.Show(msg, delegate(MessageWindowResultType result) {
        if (result != MessageWindowResultType.Ok) {
          return;
        }

        GuildSceneParam param = SceneParam.Instance<GuildSceneParam>();
        param.entryGuildName = _selectedItem.GuildName;
        param.entryPoint = GuildSceneParam.EntryPoint.GuildMain;
        SceneLoader.Instance.Load(SceneType.Guild);
      });
      return;
    }

    if (_selectedItem != null) {
      _selectedItem.Unselect();
    }

    if (obj) {
      _selectedItem = obj.GetComponent<RaidGuildRankItemWidget>() as RaidGuildRankItemWidget;
    }
    else {
      _selectedItem = null;
    }

    if (_selectedItem != null) {
      _selectedItem.Select();
    }
  }
}
