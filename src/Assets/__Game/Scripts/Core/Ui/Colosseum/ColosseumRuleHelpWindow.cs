/*
 * Builds the rule help window: the player's expected reward and two tables, one with the reward
 * for each grade and one with the reward for each rank range, all for colosseum 1. The player's
 * rank, score and total user count come from ColosseumScene.Instance.Info, so the window needs
 * that scene loaded and its first info response received. Reward amounts and ranges come from the
 * stage table in BalanceManager.
 */
using UnityEngine;

public class ColosseumRuleHelpWindow : MonoBehaviour {
    private static ColosseumRuleHelpWindow instance = null;
    public static ColosseumRuleHelpWindow Instance { get { return instance; } }

    public UILabel labelMyRankInfo;
    public ColosseumRuleHelpRewardWidget myRewardWidget;

    public GameObject rewardPrefab;
    public UIGrid gridGradeReward;
    public Transform anchorRankReward;
    public UIGrid gridRankReward;

    public static ColosseumRuleHelpWindow Show() {
        GameObject prefab = ResourceManager.LoadByPath("Ui/_Prefab/_Colosseum/ColosseumRuleHelpWindow_Prefab");
        ColosseumRuleHelpWindow window = prefab.GetComponent<ColosseumRuleHelpWindow>();

        UIUtil.AttachToCamera(prefab);
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localScale = Vector3.one;

        window.ShowWindow();
        return window;
    }

    private void ShowWindow() {
        instance = this;

        // Info is null until the scene's first successful info response, and it is read here
        // without a check.
        ColosseumStateInfo info = ColosseumScene.Instance.Info;

        int rank = info.rank;
        int grade = Core.BalanceManager.getStageTable().getColosseumGrade(info.score);

        // A rank of 0 or less counts as unranked: the player then sees zero rewards and a fixed
        // message instead of a rank and grade.
        if(rank > 0) {
            Core.ColosseumRewardInfo rankRewardInfo = Core.BalanceManager.getStageTable().createColosseumRankRewardInfo(1, -1, rank, info.totalUser);
            Core.ColosseumRewardInfo gradeRewardInfo = Core.BalanceManager.getStageTable().createColosseumGradeRewardInfo(1, -1, grade);

            // Either lookup may return null, and only the non-null rewards are added. For example,
            // a rank reward of 100 gold plus a grade reward of 50 gold shows 150 gold.
            int gold = 0;
            int crystal = 0;
            int coloCoin = 0;

            if(rankRewardInfo != null) {
                gold += rankRewardInfo.gold;
                crystal += rankRewardInfo.crystal;
                coloCoin += rankRewardInfo.coloCoin;
            }

            if(gradeRewardInfo != null) {
                gold += gradeRewardInfo.gold;
                crystal += gradeRewardInfo.crystal;
                coloCoin += gradeRewardInfo.coloCoin;
            }

            // An empty name is passed, so the player's own row shows only the amounts.
            myRewardWidget.Set("", crystal, gold, coloCoin);

            labelMyRankInfo.text = string.Format(Localizer.LT("code.colosseumrulehelpwindow.cs.1"), rank, ColosseumScene.GetColosseumGradeName(grade));
        } else {
            myRewardWidget.Set("", 0, 0, 0);
            labelMyRankInfo.text = Localizer.LT("code.colosseumrulehelpwindow.cs.2");
        }

        Core.ColosseumInfo colosseumInfo = Core.BalanceManager.getStageTable().findColosseum(1);

        UnityHelper.DestroyAllChilds(gridGradeReward.gameObject);

        // Each grade row is named from its list index, so gradeRewards[i] is shown as the reward
        // of grade i.
        for(int i = 0; i < colosseumInfo.gradeRewards.Count; i++) {
            Core.ColosseumRewardInfo rewardInfo = colosseumInfo.gradeRewards[i];

            GameObject go = Instantiate(rewardPrefab) as GameObject;
            go.transform.parent = gridGradeReward.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            ColosseumRuleHelpRewardWidget rewardWidget = go.GetComponent<ColosseumRuleHelpRewardWidget>();

            string name = ColosseumScene.GetColosseumGradeName(i);
            rewardWidget.Set(name, rewardInfo.crystal, rewardInfo.gold, rewardInfo.coloCoin);
        }

        gridGradeReward.repositionNow = true;

        // Moves the rank table down by the number of grade rows beyond two. With 5 grade rewards,
        // yPos = -(5 - 1 - 1) * cellHeight, which is 3 cells down. The offset is added to the
        // anchor's current position.
        float yPos = -(colosseumInfo.gradeRewards.Count - 1 - 1) * gridGradeReward.cellHeight;
        anchorRankReward.localPosition += new Vector3(0, yPos);

        UnityHelper.DestroyAllChilds(gridRankReward.gameObject);

        // rankStart holds the upper bound of the last range whose y is 1. This lets the next such
        // range be labelled from rankStart + 1 up to its own x.
        int rankStart = 0;
        for(int i = 0; i < colosseumInfo.rankRewardRange.Count; i++) {
            Core.Tuple2 range = colosseumInfo.rankRewardRange[i];
            // rankRewards is indexed in step with rankRewardRange, so it needs at least as many
            // entries.
            Core.ColosseumRewardInfo rewardInfo = colosseumInfo.rankRewards[i];

            GameObject go = Instantiate(rewardPrefab) as GameObject;
            go.transform.parent = gridRankReward.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            ColosseumRuleHelpRewardWidget rewardWidget = go.GetComponent<ColosseumRuleHelpRewardWidget>();

            string name = string.Empty;

            // Trace for ranges (1,1), (2,1), (10,1). The first, with rankStart 0, uses the
            // single-rank format for 1. The second, where 1 + 1 == 2, uses it for 2. The third,
            // where 3 ≠ 10, uses the span format for 3 to 10. A range whose y is not 1 uses a
            // third format with only x and leaves rankStart unchanged.
            if(range.y == 1) {
                if(rankStart == 0 || rankStart + 1 == range.x) {
                    name = string.Format(Localizer.LT("code.colosseumrulehelpwindow.cs.3"), range.x);
                } else {
                    name = string.Format(Localizer.LT("code.colosseumrulehelpwindow.cs.4"), rankStart + 1, range.x);
                }
                rankStart = range.x;
            } else {
                name = string.Format(Localizer.LT("code.colosseumrulehelpwindow.cs.5"), range.x);
            }
            rewardWidget.Set(name, rewardInfo.crystal, rewardInfo.gold, rewardInfo.coloCoin);
        }

        gridRankReward.repositionNow = true;
    }

    public void Close() {
        instance = null;
        DestroyObject(gameObject);
    }
}
