/*
 * Fills one row of the top-rank list from a rank entry. The grade icon is worked out from the
 * score through the stage table, not taken from the entry. The win and lose counts go into a
 * localized format with two arguments.
 */
using UnityEngine;

public class ColosseumRankItemWidget : MonoBehaviour {
    public UILabel labelRank;
    public GameObject goColoGrade;
    public UILabel labelName;
    public UILabel labelScore;
    public UILabel labelWinLose;

    public void Set(ColosseumRankInfo rankInfo) {
        labelRank.text = rankInfo.rank.ToString();
        labelName.text = rankInfo.name;
        labelScore.text = rankInfo.score.ToString();

        int grade = Core.BalanceManager.getStageTable().getColosseumGrade(rankInfo.score);
        ColosseumScene.SetColosseumGrade(grade, goColoGrade);

        labelWinLose.text = string.Format(Localizer.LT("code.colosseumrankitemwidget.cs.1"), rankInfo.win, rankInfo.lose);
    }
}
