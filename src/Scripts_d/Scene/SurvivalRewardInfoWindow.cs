/*
 * Fills a popup list from the stage table's survival info, one row per entry. ShowWaveInfo lists
 * each wave's main unit battle types, and ShowRewardInfo lists each reward rank bracket with its
 * reward text. Rows are cloned from a prefab and labelled through its Label_Rank and Label_Reward
 * children. Instance is set after either fill and cleared by Close.
 */
using UnityEngine;
using Core;

public class SurvivalRewardInfoWindow : MonoBehaviour {

	private static SurvivalRewardInfoWindow _instance;
	public static SurvivalRewardInfoWindow Instance {
		get {
			return _instance;
		}
	}

	public UILabel LabelTitle;
	public GameObject rankItemPrefab;
	public UIGrid rankList;

	public void ShowWaveInfo() {
		LabelTitle.text = Localizer.LT("code.survivalrewardinfowindow.cs.1");	//난입 몬스터
		SurvivalInfo info = BalanceManager.getStageTable().survivalInfo;
		
		for (int i = 0; i < info.waves.Count; ++i) {
			string rank = string.Format(Localizer.LT("code.survivalrewardinfowindow.cs.2"), i+1);	//{0} 라운드

			System.Text.StringBuilder reward = new System.Text.StringBuilder();
			for (int j=0; j<info.waves[i].mainUnitBattleTypes.Count; ++j) {
				// Battle type names are joined with commas and no spaces.
				if (j>0) reward.Append(",");
				reward.Append(MonsterDescTool.BuildBattleTypeName(info.waves[i].mainUnitBattleTypes[j]));
			}

			GameObject go = Instantiate(rankItemPrefab) as GameObject;
			if (go != null) {
				go.transform.Find("Label_Rank").GetComponent<UILabel>().text = rank;
				go.transform.Find("Label_Reward").GetComponent<UILabel>().text = reward.ToString();
				
				NGUITools.AddChildInstance(rankList.gameObject, go);
			}
		}
		rankList.repositionNow = true;
		
		_instance = this;
	}

	public void ShowRewardInfo() {
		SurvivalInfo info = BalanceManager.getStageTable().survivalInfo;
		
		// prev1 and prev2 hold the upper bound of the last absolute-rank bracket and the last
		// percent bracket.
		int prev1 = -1;
		int prev2 = -1;
		for (int i = 0; i < info.rewardRankRange.Count; ++i) {
			Tuple2 range = info.rewardRankRange[i];
			
			string rank;

			// A y of 1 marks an absolute-rank bracket; any other y marks a percent bracket. For
			// example, x values 1, 2, 5 give single ranks 1 and 2, then a range 3 to 5; percent x
			// values 10 then 30 give 0-10% and 11-30%.
			if (range.y == 1) {
				if (range.x == 1 || prev1 + 1 == range.x) {
					rank = string.Format(Localizer.LT("code.survivalrewardinfowindow.cs.3"), range.x);	//{0}위
				} else {
					rank = string.Format(Localizer.LT("code.survivalrewardinfowindow.cs.4"), prev1 + 1, range.x);	//{0}위 ~ {1}위
				}
				prev1 = range.x;
			} else {
					rank = string.Format("{0}-{1}%", prev2 + 1, range.x);
				prev2 = range.x;
			}
			
			string reward = string.Empty;
			
			// Brackets beyond the end of the rewards list show a placeholder text.
			if (i >= info.rewards.Count) {
				reward = Localizer.LT("code.survivalrewardinfowindow.cs.5");	//측정중...
			} else {
				RewardPresetInfo preset = info.rewards[i];
				
				// 보상의 우선순위 참조
				if (preset.gold > 0) {
					reward = string.Format(Localizer.LT("code.survivalrewardinfowindow.cs.6"), preset.gold);	//{0}골드
				} else if (preset.crystal > 0) {
					reward = string.Format(Localizer.LT("code.survivalrewardinfowindow.cs.7"), preset.crystal);	//{0}결정석
				} else if (preset.honorpoint > 0) {
					reward = string.Format(Localizer.LT("code.survivalrewardinfowindow.cs.8"), preset.honorpoint);	//{0}우정의별
				}
				
				foreach (ItemRewardInfo itemReward in preset.items) {
					reward = string.Format("{0}", ItemDescTool.BuildName(itemReward.itemType, 1));
				}
			}
			
			GameObject go = Instantiate(rankItemPrefab) as GameObject;
			if (go != null) {
				go.transform.Find("Label_Rank").GetComponent<UILabel>().text = rank;
				go.transform.Find("Label_Reward").GetComponent<UILabel>().text = reward;
				
				NGUITools.AddChildInstance(rankList.gameObject, go);
			}
		}
		rankList.repositionNow = true;
		
		_instance = this;
	}
	
	public void Close() {
		_instance = null;
		Destroy(gameObject);
	}
}
