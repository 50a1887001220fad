/*
 * Runs the post-battle reward screen as a fixed sequence of child widgets: rank, team exp, gold,
 * items and monster exp. Start gives each widget its data from the BattleReportSceneParams.
 * Advance then starts each widget in turn, waits half a second before each later stage and polls
 * its Done flag before moving on. A click or the back button sets _skip, which later stages
 * receive through their Go calls, and BattleReportScene is notified once all stages finish.
 */
using Core;
using static Core.Sandbox;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BattleRewardWidget : MonoBehaviour
{
	public BattleRankWidget RankWidget;
	public GoldRewardWidget GoldReward;
	public ItemRewardWidget ItemReward;
	public ExpRewardWidget ExpReward;
	public MonsterExpRewardWidget MonsterExpReward;
	public TeamLevelUpNotifyWidget LevelUpNotify;
	
	/// <summary>
	/// Read only when each stage's Go is called, so a click during the rank stage makes the exp,
	/// gold, item and monster exp stages jump to their final values.
	/// </summary>
	private bool _skip = false;
	
	// exp reward
	private MonsterTeamInfo _teamInfo;
	private Core.Reward.RewardInfo _rewardInfo;

	void Start()
	{
		var param = SceneParam.Find<BattleReportSceneParams>();
		if(param.rewardInfo == null) return;

		_rewardInfo = param.rewardInfo;
		
		// Picks the team whose name matches the session's team id; the exp widget and the level-up
		// notice both use this team.
		foreach(var cur in param.teams)
		{
			if(cur.teamName == Session.Instance.teamInfo._id)
			{
				_teamInfo = cur.getTeamInfo();
				break;
			}
		}
				
		GoldReward.Load(_rewardInfo.gold);
		
		ExpReward.Load(_teamInfo, _rewardInfo.teamExp);
		
		ItemReward.Load(_rewardInfo.items, param.rewardMonsterIds);
		MonsterExpReward.Load();
				
		StartCoroutine(Advance());
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0)) _skip = true;
	}
	
	public void OnBackButton()
	{
		_skip = true;
	}
	
	private IEnumerator Advance()
	{
		var param = SceneParam.Find<BattleReportSceneParams>();
		
		if(param.skipMode == false) {
			UISoundPack.Instance.PlaySound(UISoundType.ResultMenuSwish);
			RankWidget.gameObject.SetActive(true);
			
			RankWidget.Go(false);
			while(RankWidget.Done == false)
			{
				yield return null;
			}
			
			UISoundPack.Instance.PlaySound(UISoundType.ResultMenuSwish);
			ExpReward.gameObject.SetActive(true);
			
			float elapsedTime = 0f;
			while(elapsedTime < 0.5f) {
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			ExpReward.Go(_skip);
			while(ExpReward.Done == false)
			{
				yield return null;
			}
			
			UISoundPack.Instance.PlaySound(UISoundType.ResultMenuSwish);
			GoldReward.gameObject.SetActive(true);
			
			elapsedTime = 0f;
			while(elapsedTime < 0.5f) {
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			GoldReward.Go(_skip);
			while(GoldReward.Done == false)
			{
				yield return null;
			}
			
			UISoundPack.Instance.PlaySound(UISoundType.ResultMenuSwish);
			ItemReward.gameObject.SetActive(true);

			elapsedTime = 0f;
			while(elapsedTime < 0.5f) {
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			ItemReward.Go(_skip);
			while(ItemReward.Done == false)
			{
				yield return null;
			}
			
			UISoundPack.Instance.PlaySound(UISoundType.ResultMenuSwish);
			MonsterExpReward.gameObject.SetActive(true);
			
			elapsedTime = 0f;
			while(elapsedTime < 0.5f) {
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			MonsterExpReward.Go(_skip);
			while(MonsterExpReward.Done == false)
			{
				yield return null;
			}
	
			// The level-up notice appears only when the team gained a level and no game event is
			// running.
			if(_rewardInfo.teamExp.isLevelUp && GameEventManager.Instance.IsRunning == false) {
				ShowLevelUpNotiy();
			}
			
			BattleReportScene.Instance.OnBattleRewardWidgetDone();
		}
		else {
			RankWidget.gameObject.SetActive(true);
			GoldReward.gameObject.SetActive(true);
			ItemReward.gameObject.SetActive(true);
			ExpReward.gameObject.SetActive(true);
			
			RankWidget.Go(true);
			GoldReward.Go(true);
			ItemReward.Go(true);
			ExpReward.Go(true);
			
			BattleReportScene.Instance.OnBattleRewardWidgetDone();
		}
	}
	
	private void ShowLevelUpNotiy()
	{
		UISoundPack.Instance.PlaySound(UISoundType.LevelUpTeam);
		LevelUpNotify.Show(_teamInfo, _rewardInfo.teamExp);
	}
	
	public void CloseLevelUpNotify()
	{
		LevelUpNotify.gameObject.SetActive(false);
	}
}
