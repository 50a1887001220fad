/*
 * Opens a window that lists a raid's reward tiers, with member rewards in one grid and guild
 * rewards in another. Show loads the prefab, attaches it to the UI camera and resets its transform
 * before ShowWindow fills the grids, so the rows are laid out in the final parent. Each row's
 * range text follows on from the previous row's bound, so the entries in the rank-range lists must
 * be in ascending order. The static instance is set when the window fills and cleared on Close.
 */
using UnityEngine;

/// <summary>
/// 보상 해당
/// </summary>
public class RaidRewardInfoWindow : MonoBehaviour
{
	//-----------------------------
	public GameObject itemPrefab;
	public UIGrid gridMemberReward;
	public UIGrid gridGuildReward;
	//-----------------------------
	private static RaidRewardInfoWindow instance;
	//-----------------------------
	public static RaidRewardInfoWindow Instance
	{
		get
		{
			return instance;
		}
	}
	//-----------------------------
	public static RaidRewardInfoWindow Show(int raidType)
	{
		GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/Raid/RaidRewardInfoWindow_Prefab");
		RaidRewardInfoWindow window = go.GetComponent<RaidRewardInfoWindow>();
		UIUtil.AttachToCamera(go);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		window.ShowWindow(raidType);

		return window;
	}
	//-----------------------------
	//-----------------------------

	//-----------------------------
	private void ShowWindow(int raidType)
	{
		instance = this;

		// An unknown raid type leaves both grids empty, but the window stays open and instance
		// stays set.
		Core.RaidInfo raidInfo = Core.BalanceManager.getStageTable().findRaid(raidType);
		if (raidInfo == null)
			return;

		// Both trackers start at -1. The first percent row therefore begins at 0, and a rank row
		// whose x is 1 is labeled as a single rank.
		int lastMemberRank = -1;
		int lastMemberPercent = -1;
		for (int i = 0; i < raidInfo.memberRewardRankRange.Count; ++i)
		{
			Core.Tuple2 range = raidInfo.memberRewardRankRange[i];

			string strRange = string.Empty;
			// y equal to 1 marks a rank bound, and any other y marks a percent bound. For ranks
			// (1,1), (2,1), (10,1) the labels are single 1, single 2, then a span from 3 to 10.
			// For percents (10,0), (30,0) the labels are 0-10% and 11-30%.
			if (range.y == 1) // 등수
			{
				if (range.x == 1) // 1등
					strRange = string.Format(Localizer.LT("code.colosseumrewardinfowindow.cs.1"), range.x);
				else if (lastMemberRank + 1 == range.x) // 10등
					strRange = string.Format(Localizer.LT("code.colosseumrewardinfowindow.cs.1"), range.x);
				else // 2 ~ 1000등
					strRange = string.Format(Localizer.LT("code.colosseumrewardinfowindow.cs.2"), lastMemberRank + 1, range.x);
				lastMemberRank = range.x;
			}
			else // 퍼센트
			{
				strRange = string.Format("{0}-{1}%", lastMemberPercent + 1, range.x);
				lastMemberPercent = range.x;
			}

			string strReward = string.Empty;
			// Rewards are matched to ranges by index. A range that has no reward at the same index
			// gets the no-reward text.
			if (i >= raidInfo.memberRewards.Count) // 보상을 설정하지 않았을 경우 "보상 없음"
			{
				strReward = Localizer.LT("code.colosseumrewardinfowindow.cs.3");
			}
			else // 보상이 있을 경우
			{
				Core.RewardPresetInfo rewardPreset = raidInfo.memberRewards[i];

				// Only one currency is shown, checked in order gold, then crystal, then honor
				// point.
				if (rewardPreset.gold > 0)
					strReward = string.Format(Localizer.LT("code.colosseumrewardinfowindow.cs.4"), rewardPreset.gold);
				else if (rewardPreset.crystal > 0)
					strReward = string.Format(Localizer.LT("code.colosseumrewardinfowindow.cs.5"), rewardPreset.crystal);
				else if (rewardPreset.honorpoint > 0)
					strReward = string.Format(Localizer.LT("code.colosseumrewardinfowindow.cs.6"), rewardPreset.honorpoint);

				foreach (Core.ItemRewardInfo itemReward in rewardPreset.items)
					strReward = string.Format("{0}", ItemDescTool.BuildName(itemReward.itemType));
			}

			GameObject itemObject = GameObject.Instantiate(itemPrefab) as GameObject;
			if (itemObject != null)
			{
				RaidRewardInfoItem item = itemObject.GetComponent<RaidRewardInfoItem>();
				if (item != null)
				{
					item.labelRange.text = strRange;
					item.labelReward.text = strReward;

					NGUITools.AddChildInstance(gridMemberReward.gameObject, itemObject);
				}
			}
		}
		// Tells the grid to lay out the rows added above.
		gridMemberReward.repositionNow = true;

		int lastGuildRank = -1;
		int lastGuildPercent = -1;
		// Same range labeling as the member loop, but with its own trackers. Each guild tier's
		// reward is a coin count taken from guildRewardCoins at the same index.
		for (int i = 0; i < raidInfo.guildRewardRankRange.Count; ++i)
		{
			Core.Tuple2 range = raidInfo.guildRewardRankRange[i];

			string strRange = string.Empty;
			if (range.y == 1) // 등수
			{
				if (range.x == 1) // 1등
					strRange = string.Format(Localizer.LT("code.colosseumrewardinfowindow.cs.1"), range.x);
				else if (lastGuildRank + 1 == range.x) // 10등
					strRange = string.Format(Localizer.LT("code.colosseumrewardinfowindow.cs.1"), range.x);
				else // 2 ~ 1000등
					strRange = string.Format(Localizer.LT("code.colosseumrewardinfowindow.cs.2"), lastGuildRank + 1, range.x);
				lastGuildRank = range.x;
			}
			else // 퍼센트
			{
				strRange = string.Format("{0}-{1}%", lastGuildPercent + 1, range.x);
				lastGuildPercent = range.x;
			}

			string strReward = string.Empty;
			if (i >= raidInfo.guildRewardCoins.Count) // 보상을 설정하지 않았을 경우 "보상 없음"
			{
				strReward = Localizer.LT("code.colosseumrewardinfowindow.cs.3");
			}
			else // 보상이 있을 경우
			{
				int coin = raidInfo.guildRewardCoins[i];
                strReward = string.Format(Localizer.LT("code.raidrewardinfowindow.cs.1"), coin);
			}

			GameObject itemObject = GameObject.Instantiate(itemPrefab) as GameObject;
			if (itemObject != null)
			{
				RaidRewardInfoItem item = itemObject.GetComponent<RaidRewardInfoItem>();

				item.labelRange.text = strRange;
				item.labelReward.text = strReward;

				NGUITools.AddChildInstance(gridGuildReward.gameObject, itemObject);
			}
		}
		gridGuildReward.repositionNow = true;
	}
	//-----------------------------
	public void Close()
	{
		instance = null;

		GameObject.DestroyObject(gameObject);
	}
}
