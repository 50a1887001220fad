/*
 * Displays one member ranking row: rank, team name, points, and battle count. It exposes the row's
 * team name and whether it belongs to the player, for use by the list's click handling.
 */
using UnityEngine;
using LitJson;

public class RaidMemberRankItemWidget : MonoBehaviour {
  public UILabel labelRank;
  public UILabel labelTeamName;
  public UILabel labelPoint;
  public UILabel labelBattleCount;
  public GameObject selectObject;

  RaidMemberRankInfo _info;

  /// <summary>
  /// Compares the stored row's team name with the session's team name, so Set must have been called
  /// first.
  /// </summary>
  public bool IsMyRecord {
    get {
      return _info.teamName == Session.Instance.TeamName;
    }
  }

  public string TeamName {
    get {
      return _info.teamName;
    }
  }

  public void Set(RaidMemberRankInfo info, bool isSelected) {
    _info   = info;

    labelRank.text = info.rank.ToString();

    // The player's own row and other rows use two different localized formats for the team name.
    if (info.teamName == Session.Instance.TeamName) {
      labelTeamName.text = string.Format(Localizer.LT("code.raidmemberrankitemwidget.cs.1"), info.teamName);
    } else {
      labelTeamName.text = string.Format(Localizer.LT("code.raidmemberrankitemwidget.cs.2"), info.teamName);
    }

    labelPoint.text    = info.point.ToString();
    labelBattleCount.text = info.battleCount.ToString();
  }

  public void Select() {
    selectObject.SetActive(true);
  }

  public void Unselect() {
    selectObject.SetActive(false);
  }
}
