/*
 * Rebuilds two parallel grids from a rank list, one holding rank numbers and one holding team
 * rows; an empty list hides the widget instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBossRankListWidget : MonoBehaviour
{
    public GameObject keyPrefab;
    public GameObject contentPrefab;
    public UIGrid gridKey;
    public UIGrid gridContent;

    public void Load(List<WorldBossRankInfo> rankList)
    {
        if (rankList.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);
        }

        // Old rows are destroyed and both grids are flagged to reposition, so the new children get
        // laid out.
        UnityHelper.DestroyAllChilds(gridKey.gameObject);
        UnityHelper.DestroyAllChilds(gridContent.gameObject);

        gridKey.repositionNow = true;
        gridContent.repositionNow = true;

        for (int i = 0; i < rankList.Count; ++i)
        {
            WorldBossRankInfo rankInfo = rankList[i];

            GameObject key = NGUITools.AddChild(gridKey.gameObject, keyPrefab);
            GameObject content = NGUITools.AddChild(gridContent.gameObject, contentPrefab);

            // Both rows get the same index as their name, pairing each rank cell with its team
            // row.
            key.name = i.ToString();
            content.name = i.ToString();

            UILabel labelRank = UnityHelper.FindChild(key, "Label_Rank").GetComponent<UILabel>();
            UILabel labelTeamName = UnityHelper.FindChild(content, "Label_TeamName").GetComponent<UILabel>();
            UILabel labelScore = UnityHelper.FindChild(content, "Label_Score").GetComponent<UILabel>();
            UILabel labelBattleCount = UnityHelper.FindChild(content, "Label_BattleCount").GetComponent<UILabel>();

            // The MyRecord highlight is turned on only for the player's team, matched by name.
            if (rankInfo.teamName == Session.Instance.TeamName)
            {
                UnityHelper.FindChild(content, "MyRecord").gameObject.SetActive(true);
            }

            labelRank.text = rankInfo.rank.ToString();
            labelTeamName.text = rankInfo.teamName;
            labelScore.text = rankInfo.score.ToString();
            int battleLimitCount = WorldBossScene.Instance.Info.battleLimitCount;
            // Battles used is the limit minus the battles remaining, e.g. a limit of 5 with 2 left
            // shows 3.
            int battleCount = battleLimitCount - rankInfo.battleRemainCount;
            labelBattleCount.text = string.Format("{0}회", battleCount);
        }
    }
}
