/*
 * Drives the survival screen while the mode is open or finished. Show fills in the day's magic
 * attribute, the score and the record list, picks the record and button groups by state, starts a
 * once-per-second countdown and loads the ranks around the player. Rank responses are cached and
 * replayed until Hide or a reward claim clears them. Both rank callbacks turn server lists into
 * display ranks where equal scores share a rank. A reward claim writes new gold, crystal, monsters
 * and items into the session before refreshing the scene.
 */
using Core;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SurvivalOpenStateWidget : MonoBehaviour {

	public enum ButtonStateType {
		Battle,
		Reward,
		NoMoreRound,

		Max
	}

	[System.Serializable]
	public class UIStateGroup {
		public GameObject[] 	Object;

		/// <summary>
		/// Activates only the object at index type and deactivates every other one; an index
		/// outside the array leaves all of them inactive.
		/// </summary>
		public void Set(int type) {
			for (int i = 0; i < Object.Length; ++i) {
				Object[i].SetActive(i == type);
			}
		}
	}

	public enum RecordStateType {
		Exist,
		Empty,
		Reward,

		Max
	}

	public SurvivalRecordListWidget RecordList;
	public SurvivalRankListWidget RankList;

	public UILabel LabelTodayMagicAttr;
	public MagicAttrIconWidget TodayMagicAttr;
	public UILabel LabelScore;
	public UILabel LabelRemainTime;
	public UILabel LabelTotalCount;

	public UIStateGroup RecordState;
	public UIStateGroup ButtonState;

	public GameObject RewardInfoWindowPrefab;

	/// <summary>
	/// Row limit for the list requested around the player's own rank.
	/// </summary>
	private const int MyRankListLimitCount = 7;
	private const int TopRankListLimitCount = 30;

	/// <summary>
	/// These hold the last OK responses. While they are set, ShowMyRank and ShowTopRank replay them
	/// instead of calling the server; ClearCache resets both.
	/// </summary>
	private JsonData _cachedMyRankListResponse;
	private JsonData _cachedTopRankListResponse;

	public void Show() {
		gameObject.SetActive(true);

		LabelTodayMagicAttr.text = string.Format(Localizer.LT("code.survivalopenstatewidget.cs.1"), ColorPack.Instance.GetMagicAttrColor(SurvivalScene.Instance.Info.magicAttrType), MonsterDescTool.BuildMagicAttrName(SurvivalScene.Instance.Info.magicAttrType));
		TodayMagicAttr.Set(SurvivalScene.Instance.Info.magicAttrType);
		LabelScore.text = SurvivalScene.Instance.Info.score.ToString();

		RecordList.Invalidate();

		// State 3 shows the reward button and the reward record view. Any other state shows the
		// battle button, with the record list or the empty view depending on whether any records
		// exist.
		if (SurvivalScene.Instance.Info.state == 3) {
			ButtonState.Set((int)ButtonStateType.Reward);
			RecordState.Set((int)RecordStateType.Reward);
		} else if (SurvivalScene.Instance.Info.records.Count == 0) {
			RecordState.Set((int)RecordStateType.Empty);
			ButtonState.Set((int)ButtonStateType.Battle);
		} else {
			RecordState.Set((int)RecordStateType.Exist);
			ButtonState.Set((int)ButtonStateType.Battle);
		}

		// Hide deactivates this object, and that stops this coroutine.
		StartCoroutine(UpdateRemainTime());

		ShowMyRank();
	}

	public void Hide() {
		gameObject.SetActive(false);

		ClearCache();
	}

	/// <summary>
	/// Recomputes the remaining time each second from the server clock. It uses openKeepTime in
	/// Open and completingKeepTime in Finished, and any other state ends the loop. When time runs
	/// out it shows the preparing text, waits 30 seconds and refreshes the scene.
	/// </summary>
	private System.Collections.IEnumerator UpdateRemainTime() {
		while (true) {
			
			SurvivalStateInfo info = SurvivalScene.Instance.Info;
			
			long diff = TimeUtil.GetCurrentServerTick() - info.lastStateUpdateTime;
			
			int keepTime = 0;
			if (info.state == SurvivalStateInfo.State.Open) keepTime = BalanceManager.getStageTable().survivalInfo.openKeepTime;
			else if (info.state == SurvivalStateInfo.State.Finished) keepTime = BalanceManager.getStageTable().survivalInfo.completingKeepTime;
			else yield break;
			
			long remain = keepTime - diff;
			if (remain <= 0) {
				LabelRemainTime.text = Localizer.LT("code.survivalopenstatewidget.cs.2");	//다음 전투를 준비중입니다.
				yield return new WaitForSeconds(30);	//30초 기다린 후 정보 갱신.
				SurvivalScene.Instance.Refresh();
				yield break;
			}
			
			switch (info.state) {
			case SurvivalStateInfo.State.Open:
				LabelRemainTime.text = string.Format("{0}", TimeUtil.GetRemainTimeString(remain, false));
				break;
			case SurvivalStateInfo.State.Finished:
				LabelRemainTime.text = string.Format("{0}", TimeUtil.GetRemainTimeString(remain, false));
				break;
			}
			
			yield return new WaitForSeconds(1);
		}
	}

	private void ShowRewardInfo() {
		SurvivalRewardInfoWindow window = UIUtil.AttachToCamera<SurvivalRewardInfoWindow>(RewardInfoWindowPrefab);
		window.ShowRewardInfo();
	}

	/// <summary>
	/// Requests, or replays from the cache, a window of ranks around the player's team and
	/// recomputes the display ranks locally.
	/// </summary>
	private void ShowMyRank() {
		GameRequestCallback cb = new GameRequestCallback(
			(ResponseType responseType, LitJson.JsonData response) => {
			switch (responseType) {
			case ResponseType.OK:
				_cachedMyRankListResponse = response;

				List<SurvivalRankInfo> list = Serialize.deserializeListFromJson<SurvivalRankInfo>(response["rankList"]);
				int myRankNo = (int)response["myRankNo"];
				int totalCount = (int)response["totalCount"];

				//SurvivalScene 의 스태이트가 CLOSE 상태일때가 있기 때문에 강제로 순위를 세팅하게함.
				if (myRankNo == 0) {
					// A myRankNo of 0 is stored as one past the total; for example, 40 teams gives
					// 41.
					Session.Instance.teamInfo.lastSurvivalRank = totalCount + 1;
				} else {
					Session.Instance.teamInfo.lastSurvivalRank = myRankNo;
				}

				// If the player's team is not in the list, idx stays 0 and the first row is
				// anchored to myRankNo.
				int idx = 0;
				for (int i = 0; i < list.Count; ++i) {
					if (list[i].teamName == Session.Instance.TeamName) {
						idx = i;
						list[i].rank = myRankNo;
						break;
					}
				}

				// Gives the rank of the first row. For example, myRankNo 12 with the player at
				// index 3 gives 9, so rows are counted from 9.
				int baseRankNo = myRankNo - idx;
			
				int prevRank = -1;
				int prevScore = -1;
				// Each row gets its position-based rank unless its score equals the previous row's
				// score, in which case it reuses that rank. For example, scores 50, 40, 40, 30
				// starting from 9 become 9, 10, 10, 12.
				for (int i = 0; i < list.Count; ++i) {
					SurvivalRankInfo rankInfo = list[i];

					if (prevScore != rankInfo.score) {
						prevRank = baseRankNo;
						prevScore = rankInfo.score;
					}

					rankInfo.rank = prevRank;

					baseRankNo += 1;
				}
				
				LabelTotalCount.text = string.Format(Localizer.LT("code.survivalopenstatewidget.cs.3"), totalCount);	//{0}팀 도전중
				RankList.Load(list);
				return true;

			case ResponseType.BadRequest:
				NoticeWindow.Show(Localizer.LT("code.survivalopenstatewidget.cs.4"), NoticeWindow.NoticeType.Error);
				return true;
			}

			return false;
		});

		// With a cached response the callback runs at once on the stored data, so the OK branch
		// parses it again and recomputes the ranks.
		if (_cachedMyRankListResponse == null) {
			GameClient.Instance.GetMySurvivalRankList(SurvivalScene.Instance.Info.survivalUid, MyRankListLimitCount, cb);
		} else {
			cb(ResponseType.OK, _cachedMyRankListResponse);
		}
	}

	/// <summary>
	/// Same tied-rank numbering as ShowMyRank, but counted from 1. For example, scores 90, 90, 80
	/// become 1, 1, 3.
	/// </summary>
	private void ShowTopRank() {
		GameRequestCallback cb = new GameRequestCallback(
			(ResponseType responseType, LitJson.JsonData response) => {
			switch (responseType) {
			case ResponseType.OK:
				_cachedTopRankListResponse = response;

				List<SurvivalRankInfo> list = Serialize.deserializeListFromJson<SurvivalRankInfo>(response["rankList"]);
			
				int baseRankNo = 1;
				int prevRank = -1;
				int prevScore = -1;
				for (int i = 0; i < list.Count; ++i) {
					SurvivalRankInfo rankInfo = list[i];

					if (prevScore != rankInfo.score) {
						prevRank = baseRankNo;
						prevScore = rankInfo.score;
					}

					rankInfo.rank = prevRank;

					baseRankNo += 1;
				}

				RankList.Load(list);
				return true;

			case ResponseType.BadRequest:
				NoticeWindow.Show(Localizer.LT("code.survivalopenstatewidget.cs.4"), NoticeWindow.NoticeType.Error);	//퇴장 당했습니다.
				return true;
			}

			return false;
		});

		if (_cachedTopRankListResponse == null) {
			GameClient.Instance.GetTopSurvivalRankList(SurvivalScene.Instance.Info.survivalUid, 1, TopRankListLimitCount, cb);
		} else {
			cb(ResponseType.OK, _cachedTopRankListResponse);
		}
	}

	/// <summary>
	/// Copies the survival uid, magic attribute, base seed and round from the current info into a
	/// new battle scene parameter and passes it to GameClient.
	/// </summary>
	private void StartBattle() {
		SurvivalBattleSceneParam param = SceneParam.NewInstance<SurvivalBattleSceneParam>();
		param.SurvivalUid = SurvivalScene.Instance.Info.survivalUid;
		param.MagicAttrType = SurvivalScene.Instance.Info.magicAttrType;
		param.BaseRandSeed = SurvivalScene.Instance.Info.randSeed;			
		param.Round = SurvivalScene.Instance.Info.round;
		
		GameClient.Instance.GetBattleRandSeedAndGoToBattleScene(param);
	}

	private void GetReward() {
		GameRequestCallback cb = new GameRequestCallback(
			(ResponseType responseType, LitJson.JsonData response) => {
			if (responseType == ResponseType.OK) {
				int newGold = (int)response["newGold"];
				int newCrystal = (int)response["newCrystal"];
				
				List<MonsterReward> monsterRewards = null;	//null 참조 방지.
				if (response.Contains("monsterRewards")) {
					monsterRewards = MonsterReward.CreateList(response["monsterRewards"]);
				}
				
				List<ItemSchema> itemRewards = null;
				if (response.Contains("addedItems")) {
					itemRewards = Serialize.deserializeListFromJson<ItemSchema>(response["addedItems"].ToJson());
				}
				
				int seed = (int)response["seed"];
				
				// Each difference is taken before the session value is overwritten, and only a
				// positive difference shows a popup. For example, gold going from 1000 to 1500
				// shows 500.
				int diffGold = newGold - Session.Instance.teamInfo.gold;
				Session.Instance.teamInfo.gold = newGold;
				int diffCrystal = newCrystal - Session.Instance.teamInfo.crystal;
				Session.Instance.teamInfo.crystal = newCrystal;

				if (diffGold > 0) RewardWindow.Show_Gold(diffGold, null);
				if (diffCrystal > 0) RewardWindow.Show_Crystal(diffCrystal, null);
				
				// Only the first granted monster is shown, looked up by the first guid in the list
				// after applyMonsterRewards.
				if (monsterRewards != null && monsterRewards.Count > 0) {
					List<string> monsterGuids = new List<string>();
					Session.Instance.applyMonsterRewards(seed, monsterRewards, monsterGuids);
					
					RewardWindow.Show_Monster(Session.Instance.teamInfo.findMonster(monsterGuids[0]), null);	//1개만 보여줌.
				}
				
				// The list returned by applyItemRewards replaces the server list, and only its
				// first entry is shown.
				if (itemRewards != null && itemRewards.Count > 0) {
					itemRewards = Session.Instance.applyItemRewards(itemRewards);
					RewardWindow.Show_Item(itemRewards[0].itemType, itemRewards[0].numItems, itemRewards[0].randSeed, null);
				}
				
				InfoBar.Refresh();
				
				// Clearing the caches before Refresh makes the next Show fetch fresh rank lists.
				ClearCache();
				SurvivalScene.Instance.Refresh();
				
				return true;
			} else if (responseType == ResponseType.SpecifiedError) {
				string error = GameClient.GetSpecifiedErrorMsg(responseType, response);
				// A Survival_NoReward error shows an info notice whose close action also clears
				// the caches and refreshes the scene. Other specified errors fall through and
				// return false.
				if (error != null && error == "Survival_NoReward") {
					string message = StringResourceManager.localize("Error_Survival_NoReward");
					NoticeWindow.Show(message,
					                  delegate() {
						ClearCache();
						SurvivalScene.Instance.Refresh();
					}, NoticeWindow.NoticeType.Info);
					return true;
				}
			}

			return false;
		});
			
		GameClient.Instance.GetSurvivalReward(SurvivalScene.Instance.Info.survivalUid, cb);
	}

	private void ClearCache() {
		_cachedMyRankListResponse = null;
		_cachedTopRankListResponse = null;
	}

	private void ShowWaveInfo() {
		SurvivalRewardInfoWindow window = UIUtil.AttachToCamera<SurvivalRewardInfoWindow>(RewardInfoWindowPrefab);
		window.ShowWaveInfo();
	}

}
