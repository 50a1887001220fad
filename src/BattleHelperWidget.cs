/*
 * Drives one entry in a list of battle helpers or colosseum opponents. The first Set overload
 * fills it from a HelperInfo and the second from a ColosseumOpponentInfo, and each chooses one of
 * three detail panels and records it in _detail. For helpers, the battle type decides whether
 * monster or team detail shows and whether the relationship tags appear. A coroutine started from
 * the helper overload counts down the helper's reuse delay against server time. Reset hides the
 * panels and clears the helper data before the widget is reused.
 */
using UnityEngine;
using System.Collections;
using Core;

public class BattleHelperWidget : MonoBehaviour
{
	/// <summary>
	/// Label and root for the team name and level; both Set overloads show this block.
	/// </summary>
	[System.Serializable]
	public class TeamInfoSet
	{
		public GameObject root;
		public UILabel labelName;
		public UILabel labelLevel;
	}

	/// <summary>
	/// One detail panel layout. The widget holds three instances (monster, team and colosseum), and
	/// Set shows only one of them at a time.
	/// </summary>
	[System.Serializable]
	public class DetailInfoSet
	{
		public GameObject root;
		public UILabel labelMonsterName;
		public UILabel labelMonsterLevel;
		public GameObject monsterGradeStar;
		public UILabel labelBattlePower;
	}

	//-------------------------------
	public TeamInfoSet teamInfo;
	public DetailInfoSet detailMonster;
	public DetailInfoSet detailTeam;
	public DetailInfoSet detailColosseum;
	public GameObject tagAdventurer;
	public GameObject tagFriend;
	public GameObject tagMentor;
	public GameObject inCooltime;
	public UILabel labelCooltime;
	public MonsterInfoWidget monsterInfoWidget;
	//-------------------------------
	private BattleHelperType _helperType;
	private HelperInfo _helperInfo;
	private ColosseumOpponentInfo _opponentInfo;
	/// <summary>
	/// Panel chosen by the last Set call. Its labelBattlePower receives the formatted power value.
	/// </summary>
	private DetailInfoSet _detail;
	//-------------------------------
	public HelperInfo HelperInfo
	{
		get { return _helperInfo; }
	}
	//-------------------------------
	public ColosseumOpponentInfo OpponentInfo
	{
		get { return _opponentInfo; }
	}
	//-------------------------------
	private void SetMonsterName(string name)
	{
		detailMonster.labelMonsterName.text = name;
	}
	//-------------------------------
	private void SetMonsterLevel(int level)
	{
		detailMonster.labelMonsterLevel.text = "LV." + level;
	}
	//-------------------------------
	private void SetMonsterGrade(int grade)
	{
		MonsterDescTool.SetGrade(grade, detailMonster.monsterGradeStar);
	}
	//-------------------------------
	private void SetHelperType(bool isAdventurer)
	{
		if (_helperType == BattleHelperType.Raid)
		{
			tagAdventurer.SetActive(false);
			tagFriend.SetActive(false);
			tagMentor.SetActive(false);
		}
		else if (isAdventurer)
		{
			tagAdventurer.SetActive(true);
			tagFriend.SetActive(false);
			tagMentor.SetActive(false);
		}
		else
		{
			tagAdventurer.SetActive(false);
			tagFriend.SetActive(true);
			tagMentor.SetActive(Session.Instance.teamInfo.mentor == _helperInfo.teamName);
		}
	}
	//-------------------------------
	private void SetRewardHonorPoint(int point)
	{
	}
	//-------------------------------
	public void Reset()
	{
		_helperInfo = null;
		_detail = null;

		teamInfo.root.SetActive(false);
		detailMonster.root.SetActive(false);
		detailTeam.root.SetActive(false);
		detailColosseum.root.SetActive(false);
		tagAdventurer.SetActive(false);
		tagFriend.SetActive(false);

		monsterInfoWidget.Set((MonsterInfo)null, false);
	}
	//-------------------------------
	public void Set(HelperInfo helperInfo, BattleHelperType helperType)
	{
		_helperInfo = helperInfo;
		_helperType = helperType;

		teamInfo.root.SetActive(true);

		bool showMonsterDetail = (helperType == BattleHelperType.Stage || helperType == BattleHelperType.Raid);
		if (showMonsterDetail)
		{
			detailTeam.root.SetActive(false);
			detailMonster.root.SetActive(true);
			detailColosseum.root.SetActive(false);
			_detail = detailMonster;
		}
		else
		{
			detailTeam.root.SetActive(true);
			detailMonster.root.SetActive(false);
			detailColosseum.root.SetActive(false);
			_detail = detailTeam;
		}

		gameObject.name = _helperInfo.teamName;
		teamInfo.labelName.text = TeamDescTool.BuildTeamName(_helperInfo.teamName, false);
		teamInfo.labelLevel.text = _helperInfo.teamLevel.ToString();

		if (showMonsterDetail)
			_detail.labelBattlePower.text = string.Format(Localizer.LT("code.battlehelperwidget.cs.1"), _helperInfo.avatarBattlePower);
		else
			_detail.labelBattlePower.text = string.Format(Localizer.LT("code.battlehelperwidget.cs.2"), _helperInfo.teamBattlePower);

		SetMonsterName(MonsterDescTool.BuildRaceName(_helperInfo.avatar.raceType, false));
		SetMonsterLevel(_helperInfo.avatarLevel);
		SetMonsterGrade(_helperInfo.avatar.grade);
		SetHelperType(_helperInfo.isAdventurer);

		// The honor point amount comes from the stage balance table and depends on whether the
		// helper is an adventurer or a friend.
		int honorPoint = helperInfo.isAdventurer
			? BalanceManager.getStageTable().helperGiftTakeAdventurerHonorPoint
			: BalanceManager.getStageTable().helperGiftTakeFriendHonorPoint;
		SetRewardHonorPoint(honorPoint);

		monsterInfoWidget.Set(helperInfo.avatar.raceType, 1, -1);

		if (inCooltime != null)
			StartCoroutine(UpdateCoolTime());
	}
	//-------------------------------
	private IEnumerator UpdateCoolTime()
	{
		inCooltime.SetActive(true);

		while (_helperInfo.lastHelpTime > 0)
		{
			long delay;
			if (Session.Instance.teamInfo.mentor == _helperInfo.teamName)
				delay = BalanceManager.getTeamParameter().mentorUseDelay;
			else
				delay = BalanceManager.getTeamParameter().helperUseDelay;

			long elapsedTime = TimeUtil.GetCurrentServerTick() - _helperInfo.lastHelpTime;
			if (elapsedTime > delay)
				break;

			labelCooltime.text = TimeUtil.GetRemainTimeString(delay - elapsedTime);
			yield return null;
		}

		inCooltime.SetActive(false);
		yield return null;
	}
	//-------------------------------
	public void Set(ColosseumOpponentInfo opponentInfo)
	{
		_opponentInfo = opponentInfo;

		teamInfo.root.SetActive(true);
		detailColosseum.root.SetActive(true);
		detailTeam.root.SetActive(false);
		detailMonster.root.SetActive(false);
		_detail = detailColosseum;

		gameObject.name = _opponentInfo.name;
		teamInfo.labelName.text = TeamDescTool.BuildTeamName(_opponentInfo.name, false);
		teamInfo.labelLevel.text = _opponentInfo.level.ToString();
		_detail.labelBattlePower.text = string.Format(Localizer.LT("code.battlehelperwidget.cs.2"), _opponentInfo.power);

		monsterInfoWidget.Set(_opponentInfo.avatar.raceType, 1, -1);
	}
	//-------------------------------
}
