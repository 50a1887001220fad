/*
 * Shows one row of the survival ranking. Set stores the rank info and fills in rank, score, round
 * and team name, using a different name format when the team is the player's own. TeamName and
 * IsMyRecord read the stored info, so they need Set first; Select and Unselect toggle a highlight
 * object.
 */
using UnityEngine;
using Core;

public class SurvivalRankItemWidget : MonoBehaviour {

	public UILabel LabelRank;
	public UILabel LabelTeamName;
	public UILabel LabelScore;
	public UILabel LabelRound;
	public GameObject SelectObject;

	private SurvivalRankInfo _rankInfo;

	public string TeamName {
		get {
			return _rankInfo.teamName;
		}
	}

	public bool IsMyRecord {
		get {
			return _rankInfo.teamName == Session.Instance.TeamName;
		}
	}

	public void Set(SurvivalRankInfo rankInfo) {
		_rankInfo = rankInfo;

		LabelRank.text = _rankInfo.rank.ToString();
		LabelScore.text = _rankInfo.score.ToString();
		LabelRound.text = string.Format(Localizer.LT("code.survivalrankitemwidget.cs.1"), _rankInfo.round);	//{0}라운드
		LabelTeamName.text = string.Format(_rankInfo.teamName == Session.Instance.TeamName ? Localizer.LT("code.survivalrankitemwidget.cs.2") : Localizer.LT("code.survivalrankitemwidget.cs.3"), _rankInfo.teamName);	//내팀 [{0}], [{0}]
	}

	public void Select() {
		SelectObject.SetActive(true);
	}
	
	public void Unselect() {
		SelectObject.SetActive(false);
	}
}
