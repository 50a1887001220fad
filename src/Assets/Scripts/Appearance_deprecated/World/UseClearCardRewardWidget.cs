/*
 * Plays the reward sequence after a clear card is used. Load stores the report and callback, loads
 * the gold, experience and item rewards, hides the close button and starts Advance. After half a
 * second, Advance runs the experience, gold and item rewards in turn, starting each only after the
 * previous one reports Done and passing it the current skip flag. It then shows a level-up notice
 * if one was earned and reveals the close button.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using static Core.Reward;
using UnityEngine;

public class UseClearCardRewardWidget : MonoBehaviour
{
	public GoldRewardWidget GoldReward;
	public ItemRewardWidget ItemReward;
	public ExpRewardWidget ExpReward;
	public TeamLevelUpNotifyWidget LevelUpNotify;
	public GameObject CloseButton;
	
	public delegate void Callback();
	
	private bool _skip;
	private MonsterTeamInfo _teamInfo;
	private RewardInfo _rewardInfo;
	private Callback _callback;

	public void Load(UseClearCardReport report, List<string> rewardMonsterIds, Callback callback)
	{
		_skip = false;
		_rewardInfo = report.rewardInfo;
		_teamInfo = report.teamInfo;
		_callback = callback;
		
		GoldReward.Load(_rewardInfo.gold);
		ExpReward.Load(_teamInfo, _rewardInfo.teamExp);

		ItemReward.Load(_rewardInfo.items, rewardMonsterIds);

		CloseButton.SetActive(false);
		
		StartCoroutine(Advance());
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			// A left click from this point on sets skip, which each reward reads when it starts;
			// only the next Load clears it.
			_skip = true;
		}
	}

	IEnumerator Advance()
	{
		UISoundPack.Instance.PlaySound(UISoundType.Reward);

		float elapsedTime = 0.0f;
		while (elapsedTime < 0.5f)
		{
			elapsedTime += Time.deltaTime;
			yield return null;
		}

		ExpReward.Go(_skip);
		while (!ExpReward.Done)
			yield return null;
		GoldReward.Go(_skip);
		while (!GoldReward.Done)
			yield return null;
		ItemReward.Go(_skip);
		while (!ItemReward.Done)
			yield return null;

		if (_rewardInfo.teamExp.isLevelUp)
			ShowLevelUpNotiy();

		CloseButton.SetActive(true);
	}

	public void Close()
	{
		// The callback runs before the object is hidden, so the callback given to Load must not be
		// null.
		_callback();
		gameObject.SetActive(false);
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
