/*
 * A single grid cell that shows one monster's portrait and grade stars and passes clicks and
 * checkbox-change checks to delegates set by the owning scene. Set fills the cell from race table
 * data. SetWithMonsterInfo also keeps a supplied monster, which the MonsterInfo property otherwise
 * builds on demand.
 */
using UnityEngine;
using Core;


public class Gotcha10GridItemWidget : MonoBehaviour
{
	public delegate bool CanStateChangeDelegate();
	public delegate void OnSelectDelegate(int idx, MonsterInfo info);

	public MonsterPortraitWidget Portrait;
	public GameObject GradeStars;

	private int _idx;
	private int _raceType;
	private MonsterInfo _monsterInfo;

	/// <summary>
	/// Queried both by the checkbox guard installed in Awake and by Select; when left null, the
	/// cell can neither toggle nor report a selection.
	/// </summary>
	public CanStateChangeDelegate CanStateChange;
	public OnSelectDelegate OnSelect;

	/// <summary>
	/// When no monster was supplied, this builds one of _raceType at the max level for its grade
	/// and caches it. Select passes the raw _monsterInfo field, so the value sent there can still
	/// be null.
	/// </summary>
	public MonsterInfo MonsterInfo
	{
		get
		{
			if (_monsterInfo == null)
			{
				MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(_raceType);
				int maxLevel = BalanceManager.getMonsterParameter().getMaxMonsterLevel(raceInfo.grade);
				_monsterInfo = Sandbox.generatorMonsterEx(GameDefine.INVALID_VALUE, _raceType, maxLevel);
				_monsterInfo.maxLevel = maxLevel;
			}
			return _monsterInfo;
		}
	}

	private void Awake()
	{
		// Clicks reach the private Select method by name through this message component.
		UIButtonMessage buttonMessage = gameObject.AddComponent<UIButtonMessage>();
		buttonMessage.target = gameObject;
		buttonMessage.functionName = "Select";

		UICheckbox checkBox = gameObject.GetComponent<UICheckbox>() as UICheckbox;
		// The checkbox may change only when the owner's CanStateChange returns true; with no
		// handler installed, it stays locked.
		checkBox.canStateChange = delegate()
		{
			if (CanStateChange != null)
				return CanStateChange();
			return false;
		};
	}

	public void SetWithMonsterInfo(int idx, MonsterInfo monsterInfo)
	{
		MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(monsterInfo.raceType);
		// An unknown race returns before anything is stored, so the cell keeps its previous
		// contents.
		if (raceInfo == null)
			return;

		_monsterInfo = monsterInfo;

		Set(idx, raceInfo);
	}

	public void Set(int idx, MonsterRaceInfo raceInfo)
	{
		_idx = idx;

		int roleType = GameDefine.INVALID_VALUE;
		int grade = GameDefine.INVALID_VALUE;
		// A null raceInfo clears the cell: race, role and grade all become INVALID_VALUE before
		// the portrait and stars are redrawn.
		if (raceInfo != null)
		{
			_raceType = raceInfo.type;
			roleType = raceInfo.roleType;
			grade = raceInfo.grade;
		}
		else
		{
			_raceType = GameDefine.INVALID_VALUE;
		}

		if (Portrait != null)
		{
			Portrait.gameObject.SetActive(true);
			Portrait.Set(_raceType, roleType);
		}

		if (GradeStars != null)
			MonsterDescTool.SetGrade(grade, GradeStars);
	}

	private void Select()
	{
		if (UIBlocker.IsBlocked())
			return;

		if (CanStateChange == null || !CanStateChange())
			return;

		if (OnSelect != null)
			OnSelect(_idx, _monsterInfo);
	}
}
