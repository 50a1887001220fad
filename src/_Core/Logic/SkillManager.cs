/*
 * Picks, launches and executes skills for one Monster. init sorts the body's equipped skills into
 * up to eight active skills, ordered by ascending use chance. It also fills up to three reaction
 * skills and one new-type skill, and drops passive ones. A normal turn runs selectSkill, then
 * launchSkill, then executeSkill or cancelLaunchedSkill; the selected index, launch flag, event id
 * and launch target carry across these calls and are reset after execute or cancel. Reaction
 * skills fire entirely inside selectAndExecuteReactionSkill, throttled by a delay that update
 * counts down, and every skill kind finds its targets through getSkillTargetMobs.
 */
using System.Collections.Generic;
using System.Linq;
using static Core.Frame;
using System;

namespace Core
{

public class SkillManager
{
	/// <summary>
	/// These capacities size _activeSkills and _reactionSkills, and init writes one slot per kept
	/// skill, so the equipped list must not yield more than eight active or three reaction skills.
	/// </summary>
	private const int LimitActiveSKillCount = 8;
	private const int LimitReAcionSKillCount = 3;

	private Monster			_body;
	private Skill[] 		_activeSkills	= new Skill[LimitActiveSKillCount];
	private Skill[] 		_reactionSkills	= new Skill[LimitReAcionSKillCount];
	/// <summary>
	/// Number of filled slots in _activeSkills; every loop over the array stops here, so slots past
	/// it are never read.
	/// </summary>
	private int				_maxActiveSkills;
	private int				_maxReactionSkills;
	private Skill			_newTypeSkill;

	/// <summary>
	/// Scratch lists reused by the AngerTarget search: extras holds monsters already focused on
	/// this body, targets holds the rest; both are cleared at the start of each search.
	/// </summary>
	private List<Monster>	extras	= new List<Monster>();
	private List<Monster>	targets	= new List<Monster>();

	/// <summary>
	/// Slot in _activeSkills of the wake-up skill, or -1 when there is none; selectSkill tries this
	/// slot first while the body has SPECIALACT.
	/// </summary>
	private int				_wakeUpIndex;
	/// <summary>
	/// Ticks left before another reaction skill may fire; set after a reaction fires and
	/// decremented once per update.
	/// </summary>
	private int				_reactionSkillDelay;

	private bool			_isSkillLaunched;
	/// <summary>
	/// Index into _activeSkills only, with -1 meaning nothing is selected; reaction and new-type
	/// skills never set it.
	/// </summary>
	private int				_selectedSkillIdx;

	/// <summary>
	/// Event id created at launch and reused for the execute or cancel notification of the same
	/// skill; -1 while no skill is in flight.
	/// </summary>
	private int				_curEventId;
	private Monster			_launchSkillTarget;

	public SkillManager()
	{
		_body = null;
		_maxReactionSkills = 0;
		_maxActiveSkills = 0;
		_wakeUpIndex = -1;
		_reactionSkillDelay = 0;

		_isSkillLaunched = false;
		_selectedSkillIdx = -1;

		_curEventId = -1;
		_launchSkillTarget = null;

		_newTypeSkill = null;
	}

	public bool isSkillLaunched()
	{
		return _isSkillLaunched;
	}

	public int getSelectedSkillIdx()
	{
		return _selectedSkillIdx;
	}

	public int getCurEventId()
	{
		return _curEventId;
	}

	public Monster getLaunchSkillTarget()
	{
		return _launchSkillTarget;
	}

	public void init(Monster body)
	{
		_body = body;
		List<Tuple2> equipedList = _body.getInfo().getEquipSkills();

		List<Skill> activeMaxOneSKillList = new List<Skill>();

		_maxReactionSkills = 0;
		_maxActiveSkills = 0;
		_wakeUpIndex = -1;
		_reactionSkillDelay = 0;

		_isSkillLaunched = false;
		_selectedSkillIdx = -1;

		_curEventId = -1;
		_launchSkillTarget = null;

		// Skills whose tacticsLimitType equals this value are skipped below, so a defensive body
		// drops Defensive-limited skills and any other body drops Aggressive-limited ones.
		SkillTacticsLimitType.Enum tacticsLimitType = SkillTacticsLimitType.Enum.Aggressive;
		if(_body.getInfo().getTacticsAggressionStep() == (int)BossAggressionStep.Enum.Aggression_Defensive) {
			tacticsLimitType = SkillTacticsLimitType.Enum.Defensive;
		}

		for(int i=0; i<equipedList.Count; i++)
		{
			Skill newSkill = new Skill();
			newSkill.init(equipedList[i].x, equipedList[i].y);
			if(newSkill.getInfo() == null) { continue; }

			if(newSkill.getInfo().header.tacticsLimitType == (int)tacticsLimitType)
			{
				continue;
			}

			// Passive skills go into no list. The rest become reaction skills (trigger type in the
			// reaction range), the single new-type skill (a later one replaces an earlier one), or
			// candidates for the active list.
			if(!Global.checkType(newSkill.getInfo().header.skillMarkType, (int)MonsterSkillMarkType.Passive))
			{
				if(isReactionSkill(newSkill.getInfo()))
				{
					_reactionSkills[_maxReactionSkills] = newSkill;
					_maxReactionSkills++;
				}
				else if(MonsterSkillMarkType.isNewTypeSkill(newSkill.getInfo().header.skillMarkType))
				{
					_newTypeSkill = newSkill;
				}
				else
				{
					activeMaxOneSKillList.Add(newSkill);
				}
			}
		}

		// Selection sort by use chance: each pass takes the candidate with the lowest useChance,
		// and ties go to the later candidate because of >=. Example: chances 30, 70, 30 give the
		// order third (30), first (30), second (70).
		while (activeMaxOneSKillList.Count != 0)
		{
			Skill maxSkill = null;
			int maxSkillUseChance = 100;
			foreach (Skill element in activeMaxOneSKillList)
			{
				if(element.getInfo() == null) { continue; }
				if(maxSkillUseChance >= element.getInfo().header.useChance)
				{
					maxSkillUseChance = element.getInfo().header.useChance;
					maxSkill = element;
				}
			}

			if(maxSkill != null)
			{
				// A fresh Skill is built from the chosen candidate's type and level instead of
				// storing the candidate object itself.
				_activeSkills[_maxActiveSkills] = new Skill();
				_activeSkills[_maxActiveSkills].init(maxSkill.getSkillType(), maxSkill.getSkillLevel());
				// When several wake-up skills are placed, the last one placed keeps the index.
				if(Global.checkType(_activeSkills[_maxActiveSkills].getInfo().header.skillMarkType, 
					(int)MonsterSkillMarkType.WakeUp))
				{
					_wakeUpIndex = _maxActiveSkills;
				}

				_maxActiveSkills++;

				activeMaxOneSKillList.Remove(maxSkill);
			}
		}

		_selectedSkillIdx = -1;
	}

	/// <summary>
	/// Called once per tick: advances every active and reaction skill and counts the reaction delay
	/// down, stopping at zero.
	/// </summary>
	public void update()
	{
		for(int i=0; i<_maxActiveSkills; i++)
		{
			_activeSkills[i].update();
		}

		for(int i=0; i<_maxReactionSkills; i++)
		{
			_reactionSkills[i].update();
		}

		if(_reactionSkillDelay > 0)
		{
			_reactionSkillDelay--;
		}
	}

	public bool hasSelectedSkill()
	{
		if(_selectedSkillIdx == -1)
		{
			return false;
		}
		return true;
	}

	public Skill getSelectedSkill()
	{
		if(_selectedSkillIdx == -1)
		{
			return null;
		}
		return _activeSkills[_selectedSkillIdx];
	}

	/// <summary>
	/// Returns the first active skill, in sorted order, whose mark type shares any bit with
	/// markType, or null.
	/// </summary>
	public Skill findSkill(int markType)
	{
		for(int i=0; i<_maxActiveSkills; i++)
		{
			if((_activeSkills[i].getInfo().header.skillMarkType & markType) != 0)
			{
				return _activeSkills[i];
			}
		}
		return null;
	}

	/// <summary>
	/// True when no active skill sharing a bit with markType is still under its use limit; also
	/// true when no active skill matches at all.
	/// </summary>
	public bool isOverMaxUseCount(int markType)
	{
		for(int i=0; i<_maxActiveSkills; i++)
		{
			if(((_activeSkills[i].getInfo().header.skillMarkType & markType) != 0) 
				&& (!_activeSkills[i].isOverMaxUseCount()) 
			){
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Caller-supplied last veto; selectSkill asks it only after a skill has passed its own
	/// usability, mark, trigger and chance checks.
	/// </summary>
	public interface SkillSelectChecker
	{
		bool canSelectSkill(Skill skill);
	}
	/// <summary>
	/// markType is matched with Global.checkType when checkAnd is true and Global.checkTypeOr
	/// otherwise, and adventurer bodies only consider AttackPassive skills. On success the index is
	/// stored for launchSkill; on false the previous selection is left untouched.
	/// </summary>
	public bool selectSkill(int markType, bool checkAnd, SkillSelectChecker checker)
	{
		// While the body has SPECIALACT, the wake-up skill gets first chance and skips the trigger
		// and random checks; if it fails here, the normal scan below still runs and may pick it
		// again.
		if(_body.checkState((int)State.Flag.SPECIALACT) && _wakeUpIndex != -1)
		{
			if(_activeSkills[_wakeUpIndex].canUse())
			{
				bool skipSkillSelect = false;

				if(_body.isAdventurer() && !Global.checkType(_activeSkills[_wakeUpIndex].getInfo().header.skillMarkType, (int)MonsterSkillMarkType.AttackPassive))
				{
					skipSkillSelect = true;
				}

				if(checkAnd)
				{
					if(!Global.checkType(_activeSkills[_wakeUpIndex].getInfo().header.skillMarkType, markType))
					{
						skipSkillSelect = true;
					}
				}
				else
				{
					if(!Global.checkTypeOr(_activeSkills[_wakeUpIndex].getInfo().header.skillMarkType, markType))
					{
						skipSkillSelect = true;
					}
				}

				if(!skipSkillSelect && checker.canSelectSkill(_activeSkills[_wakeUpIndex]))
				{
					_selectedSkillIdx = _wakeUpIndex;
					return true;
				}
			}
		}

		for(int i=0; i<_maxActiveSkills; i++)
		{
			if(!_activeSkills[i].canUse())
			{
				continue;
			}

			if(_body.isAdventurer() && !Global.checkType(_activeSkills[i].getInfo().header.skillMarkType, (int)MonsterSkillMarkType.AttackPassive))
			{
				continue;
			}

			if(checkAnd)
			{
				if(!Global.checkType(_activeSkills[i].getInfo().header.skillMarkType, markType))
				{
					continue;
				}
			}
			else
			{
				if(!Global.checkTypeOr(_activeSkills[i].getInfo().header.skillMarkType, markType))
				{
					continue;
				}
			}

			// OnHpIsOver needs the current HP ratio to be at least triggerSubInfo, OnHpIsUnder at
			// most triggerSubInfo, and OnNewType needs SPECIALACT; other trigger types pass.
			int triggerType = _activeSkills[i].getInfo().header.triggerType;
			int triggerSubInfo = _activeSkills[i].getInfo().header.triggerSubInfo;

			bool skipSkillSelect = false;
			switch((MonsterSkillTriggerType)triggerType)
			{
			case MonsterSkillTriggerType.OnHpIsOver:
				if(_body.getCurHpRatio() < triggerSubInfo) { skipSkillSelect = true; }
				break;
			case MonsterSkillTriggerType.OnHpIsUnder:
				if(_body.getCurHpRatio() > triggerSubInfo) { skipSkillSelect = true; }
				break;
			case MonsterSkillTriggerType.OnNewType:
				if(!_body.checkState((int)State.Flag.SPECIALACT)) { skipSkillSelect = true; }
				break;
			}

			if(skipSkillSelect) { continue; }

			if(Global.isFlagSet(_activeSkills[i].getInfo().header.skillMarkType, (int)MonsterSkillMarkType.WakeUp)
				&& !_body.checkState((int)State.Flag.SPECIALACT) )
			{
				continue;
			}

			// useChance becomes a per-mille threshold against Next(1, 1000), which returns 1 to
			// 999. Example: useChance 30 gives 300, so 300 of 999 outcomes pass; useChance 100
			// gives 1000 and always passes. The scan stops at the first skill that wins its roll
			// and the checker.
			int random = _activeSkills[i].getInfo().header.useChance * 10;
			int rand = _body.getWorld().getRandom().Next(1, 1000);
			if(rand <= random)
			{
				if(checker.canSelectSkill(_activeSkills[i]))
				{
					_selectedSkillIdx = i;
					return true;
				}
			}
		}
		return false;
	}

	public void unselectSkill()
	{
		_selectedSkillIdx = -1;
	}

	/// <summary>
	/// On success keeps the selection and records target for executeSkill; on failure clears the
	/// selection, so the caller must select again.
	/// </summary>
	public bool launchSkill(Monster target)
	{
		bool ret = launchSkill_internal(target);
		if(ret)
		{
			_isSkillLaunched = true;
			_launchSkillTarget = target;
		}
		else
		{
			_isSkillLaunched = false;
			_selectedSkillIdx = -1;
			_launchSkillTarget = null;
		}
		return ret;
	}

	/// <summary>
	/// The mark type is read first because the selection is cleared at the end whatever the
	/// outcome. A failed execution sends the cancel notification with the launch event id, and
	/// ForcingTarget skills refresh buffs and debuffs whether or not execution succeeded.
	/// </summary>
	public bool executeSkill()
	{
		int skillMarkType = 0;
		if(getSelectedSkill() != null) 
		{
			skillMarkType = getSelectedSkill().getInfo().header.skillMarkType;
		}

		bool ret = executeSkill_internal(_launchSkillTarget);
		if(!ret)
		{	// 스킬 취소는 사용자 위치이동 등의 이유로 사용되는 케이스
			_body.getProtocol().onMonsterCancelSkill(_curEventId, _body);
		}

		if((skillMarkType & (int)MonsterSkillMarkType.ForcingTarget) != 0)
		{
			_body.updateBuffDebuff((int)AbnormalState.Reason.SkillAttack);
		}
		_isSkillLaunched = false;
		_selectedSkillIdx = -1;

		_curEventId = -1;
		_launchSkillTarget = null;

		return ret;
	}

	/// <summary>
	/// Does nothing unless a launch is pending; otherwise sends the cancel event, subtracts the
	/// pre-action delay that launchSkill_internal added, and clears the launch state.
	/// </summary>
	public void cancelLaunchedSkill()
	{
		if(!_isSkillLaunched)
		{
			return;
		}

		_body.getProtocol().onMonsterCancelSkill(_curEventId, _body);
		SkillInfo skillInfo = _body.getSelectedSkill().getInfo();
		if(skillInfo != null)
		{
			_body.addActionDelayTick( -Global.timeToTick(getSelectedSkill().getInfo().header.preActionDelay));
		}

		_isSkillLaunched = false;
		_selectedSkillIdx = -1;

		_curEventId = -1;
		_launchSkillTarget = null;
	}

	/// <summary>
	/// Fails when nothing is selected, when the skill has no info, or when the body already
	/// collides; only after these checks is the body added as a collider. target must not be null
	/// because its position is sent with the launch event.
	/// </summary>
	private bool launchSkill_internal(Monster target)
	{
		if(getSelectedSkill() == null) { return false; }

		SkillInfo skillInfo = getSelectedSkill().getInfo();
		if(skillInfo == null) { return false; }

		//* 선 충돌 체크
		if(_body.getWorld().isCollide(_body))
		{
			return false;
		}
		_body.getWorld().addCollider(_body);

		
		_body.addActionDelayTick(Global.timeToTick(skillInfo.header.preActionDelay));
		_curEventId = EventIdGenerator.generate();
		_body.getProtocol().onMonsterLaunchSkill(_curEventId, getSelectedSkill().getSkillType(), skillInfo.header.skillMarkType, _body, target.getPos());

		return true;
	}

	/// <summary>
	/// Rechecks collision, then fails when no main target remains, for example because the target
	/// died or moved away since launch. On success it adds postMovePenaltyTime to both the move
	/// penalty and the action delay and marks the skill used. It then applies the skill to the main
	/// targets and to any sub targets.
	/// </summary>
	private bool executeSkill_internal(Monster target)
	{
		if(getSelectedSkill() == null) { return false; }
		//* 후 충돌 체크
		if(_body.getWorld().isCollide(_body))
		{
			return false;
		}

		SkillInfo skillInfo = getSelectedSkill().getInfo();
		if(skillInfo == null) { return false; }

		List<Monster> targetMobs = new List<Monster>();
		List<Monster> subTargetMobs = new List<Monster>();
		getSkillTargetMobs(skillInfo, target, ref targetMobs, ref subTargetMobs);
		if(targetMobs.Count == 0){ return false; }

		_body.getProtocol().onMonsterExecuteSkill(_curEventId, _body, target.getPos(), _body.getPos(), skillInfo.header.applyTargetType, skillInfo.header.applyAreaWidth, skillInfo.header.applyAreaHeight);
		_body.addMovePenaltyDelayTick(Global.timeToTick(skillInfo.header.postMovePenaltyTime));
		_body.addActionDelayTick(Global.timeToTick(skillInfo.header.postMovePenaltyTime));

		getSelectedSkill().useCompleted();
		_isSkillLaunched = false;
		getSelectedSkill().execute(_curEventId, null, _body, targetMobs, false);
		if(subTargetMobs.Count > 0)
		{
			getSelectedSkill().execute(_curEventId, null, _body, subTargetMobs, true);
		}
		return true;
	}

	/// <summary>
	/// The PriorityMan mark selects the Man sort order for world searches; every other mark uses
	/// Distance.
	/// </summary>
	private int getSkillTargetSearchOption(int skillMarkType)
	{
		if((skillMarkType & (int)MonsterSkillMarkType.PriorityMan) != 0)
		{
			return (int)StageInfo_Monster.SortMobOption.Man;
		}
		return (int)StageInfo_Monster.SortMobOption.Distance;
	}

	/// <summary>
	/// The main list is searched around firstTarget. The sub list comes from the first sub header
	/// with no first target, so sub-header target types that need a first target yield none.
	/// </summary>
	private void getSkillTargetMobs(SkillInfo skillInfo, Monster firstTarget, ref List<Monster> outTargetMobs, ref List<Monster> outSubTargetMobs)
	{
		getSkillTargetMobs(skillInfo.header.maxDist, skillInfo.header.maxNumTargets, 
			skillInfo.header.skillMarkType, skillInfo.header.applyTargetType, 
			skillInfo.header.applyAreaWidth, skillInfo.header.applyAreaHeight, 
			skillInfo.header.applyLimitMagicAttrType, skillInfo.header.applyLimitRoleType,
			skillInfo.header.applyLimitRaceType,
			skillInfo.header.applyToFriend, skillInfo.header.applyToEnemy, firstTarget, ref outTargetMobs);
		if(skillInfo.subHeader.Count > 0)
		{	// 현재는 하위 1개의 sub skill info만 참조하게됨.
			getSkillTargetMobs(skillInfo.subHeader[0].maxDist, skillInfo.subHeader[0].maxNumTargets, 
				skillInfo.subHeader[0].skillMarkType, skillInfo.subHeader[0].applyTargetType, 
				skillInfo.subHeader[0].applyAreaWidth, skillInfo.subHeader[0].applyAreaHeight, 
				skillInfo.subHeader[0].applyLimitMagicAttrType, skillInfo.subHeader[0].applyLimitRoleType,
				skillInfo.subHeader[0].applyLimitRaceType,
				skillInfo.subHeader[0].applyToFriend, skillInfo.subHeader[0].applyToEnemy, null, ref outSubTargetMobs);
		}
	}

	/// <summary>
	/// Clears targetMobs and collects candidates by applyTargetType. It then filters them by magic
	/// attribute, role and race and caps the count at maxNumTargets unless that is -1. An early
	/// return leaves the list empty, which callers treat as no valid target.
	/// </summary>
	private void getSkillTargetMobs(int maxDist, int maxNumTargets, int markType, 
		int applyTargetType, int applyAreaWidth, int applyAreaHeight, 
		int applyLimitMagicAttrType, int applyLimitRoleType,  int applyLimitRaceType,
		bool applyToFriend, bool applyToEnemy, Monster firstTarget, ref List<Monster> targetMobs)
	{
		targetMobs.Clear();

		int findLimitMobCount = maxNumTargets;
		int searchOption = getSkillTargetSearchOption(markType);
		int modifyDist = 5;	// 대상이 약간 떨어져 있어도 스킬을 사용할 수 있도록 5 Tile 정도 차이를 넣어줌

		int cellSize = _body.getWorld().getCellSize();
		// Range slack for the in-range checks is 5 by default, two and a half cells for LongDist
		// and half a cell for MiddleDist; with cell size 32, LongDist gives 80 and MiddleDist 16.
		// LongDist wins when both bits are set.
		if((markType & (int)MonsterSkillMarkType.LongDist) != 0)
		{
			modifyDist = cellSize*2+cellSize/2;
		}
		else if((markType & (int)MonsterSkillMarkType.MiddleDist) != 0)
		{
			modifyDist = cellSize/2;
		}

		if(firstTarget != null)
		{
			// 타겟이 죽었거나, 생존체크에서 실패했을 경우 타겟을 바꿔볼 필요도 없음
			if(firstTarget.isDead() || firstTarget.isInvalidTarget()) return;
			// firstTarget은 있을경우 무조건 포함되어야 하는데, 만약 거리제한을 추가할 경우 다음의 조건문을 수정해줘야 한다.
			if( (markType & (int)MonsterSkillMarkType.FrontBigBox) == 0
				&& (markType & (int)MonsterSkillMarkType.FrontSmallBox) == 0
				&& !_body.isTargetPosInDist(_body.getPos(), firstTarget.getPos(), 0, maxDist+modifyDist))
			{
				// 스킬 사용하려는데 적이 멀어졌으니 다시
				return;
			}
		}

		switch((MonsterSkillApplyTargetType)applyTargetType)
		{
		case MonsterSkillApplyTargetType.ToSelf:
			targetMobs.Add(_body);
			break;
		case MonsterSkillApplyTargetType.AllTarget:
			{
				if(applyToFriend)
				{
					_body.getWorld().getAllFriendList(_body, ref targetMobs);
				}
				if(applyToEnemy)
				{
					_body.getWorld().getAllEnemyList(_body, ref targetMobs);
				}
			}
			break;
		case MonsterSkillApplyTargetType.SingleTarget:
			// The cap is forced to 1. With no first target, every friend or enemy in range is
			// gathered, and the random trim at the end keeps one of them.
			findLimitMobCount = 1;
			if(firstTarget != null)
			{
				if(applyToFriend && !firstTarget.isEnemy(_body))
				{
					targetMobs.Add(firstTarget);
				}
				else if(applyToEnemy && firstTarget.isEnemy(_body))
				{
					targetMobs.Add(firstTarget);
				}
			}
			else
			{
				if(applyToFriend)
				{
					_body.getWorld().getFriendListInRange(_body, _body.getPos(), maxDist+modifyDist, ref targetMobs, 
						firstTarget, searchOption, 9999, -1);
				}
				if(applyToEnemy)
				{
					_body.getWorld().getEnemyListInRange(_body, _body.getPos(), maxDist+modifyDist, ref targetMobs, 
						firstTarget, searchOption, 9999, -1);
				}
			}
			break;
		case MonsterSkillApplyTargetType.MultiTargetInDist:
			{
				if(applyToFriend)
				{
					_body.getWorld().getFriendListInRange(_body, _body.getPos(), maxDist+modifyDist, ref targetMobs, 
						firstTarget, searchOption, 9999, -1);
				}
				if(applyToEnemy)
				{
					_body.getWorld().getEnemyListInRange(_body, _body.getPos(), maxDist+modifyDist, ref targetMobs, 
						firstTarget, searchOption, 9999, -1);
				}
			}
			break;
		// Both circle cases use else-if, so when applyToFriend is set only friends are searched;
		// applyAreaWidth is the radius. A circle around the destination needs a first target.
		case MonsterSkillApplyTargetType.MultiTargetInCircleOfDest:
			{
				if(firstTarget != null)
				{
					if(applyToFriend)
					{
						_body.getWorld().getFriendListInRange(_body, firstTarget.getPos(), applyAreaWidth, ref targetMobs, 
							firstTarget, searchOption, 9999, -1);
					}
					else if(applyToEnemy)
					{
						_body.getWorld().getEnemyListInRange(_body, firstTarget.getPos(), applyAreaWidth, ref targetMobs, 
							firstTarget, searchOption, 9999, -1);
					}
				}
			}
			break;
		// Same friend-before-enemy rule, but the circle is centred on the body and needs no first
		// target.
		case MonsterSkillApplyTargetType.MultiTargetInCircleOfSelf:
			{
				if(applyToFriend)
				{
					_body.getWorld().getFriendListInRange(_body, _body.getPos(), applyAreaWidth, ref targetMobs, 
						firstTarget, searchOption, 9999, -1);
				}
				else if(applyToEnemy)
				{
					_body.getWorld().getEnemyListInRange(_body, _body.getPos(), applyAreaWidth, ref targetMobs, 
						firstTarget, searchOption, 9999, -1);
				}
			}
			break;
		// Both box cases need a first target. The box is oriented from the body toward that target
		// and is anchored at the body here and at the target in the next case.
		case MonsterSkillApplyTargetType.MultiTargetInBoxOfSelf:
			{
				if(firstTarget != null)
				{
					Vec2 dir = firstTarget.getPos()-_body.getPos();
					if(applyToFriend)
					{
						_body.getWorld().getFriendListInBox(_body, _body.getPos(), dir, applyAreaWidth, applyAreaHeight, 
							ref targetMobs, firstTarget, searchOption);
					}
					if(applyToEnemy)
					{
						_body.getWorld().getEnemyListInBox(_body, _body.getPos(), dir, applyAreaWidth, applyAreaHeight, 
							ref targetMobs, firstTarget, searchOption);
					}
				}
			}
			break;
		case MonsterSkillApplyTargetType.MultiTargetInBoxOfDest:
			{
				if(firstTarget != null)
				{
					Vec2 dir = firstTarget.getPos()-_body.getPos();
					if(applyToFriend)
					{
						_body.getWorld().getFriendListInBox(_body, firstTarget.getPos(), dir, applyAreaWidth, applyAreaHeight, 
							ref targetMobs, firstTarget, searchOption);
					}
					if(applyToEnemy)
					{
						_body.getWorld().getEnemyListInBox(_body, firstTarget.getPos(), dir, applyAreaWidth, applyAreaHeight, 
							ref targetMobs, firstTarget, searchOption);
					}
				}
			}
			break;
		// Walks monsters via foeachMonster, optionally filtered by role, and skips GHOST ones. A
		// monster whose highest-aggro mob or current skill target is this body goes to extras; the
		// rest go to targets.
		case MonsterSkillApplyTargetType.AngerTarget:
			{
				extras.Clear();
				targets.Clear();
				_body.getWorld().foreachMonster(_body, true,
					/* foreach monster */
					(Monster target) =>
					{
						// Only the first role flag present is applied. LimitSmallTarget rejects
						// the eight listed roles and LimitMiddleTarget keeps only Leader, Invader
						// and Smasher. LimitLargeTarget keeps only Crusher, Hitter, Striker,
						// Mystic and Pastor, and LimitSupporter rejects Mystic and Pastor.
						if((markType & (int)MonsterSkillMarkType.LimitSmallTarget) != 0)
						{
							int roleType = target.getInfo().roleType;
							if( (roleType == (int)MonsterRoleType.Leader) ||
								(roleType == (int)MonsterRoleType.Invader) ||
								(roleType == (int)MonsterRoleType.Smasher) ||
								(roleType == (int)MonsterRoleType.Crusher) ||
								(roleType == (int)MonsterRoleType.Hitter) ||
								(roleType == (int)MonsterRoleType.Striker) ||
								(roleType == (int)MonsterRoleType.Mystic) ||
								(roleType == (int)MonsterRoleType.Pastor))
							{
								return;
							}
						}
						else if((markType & (int)MonsterSkillMarkType.LimitMiddleTarget) != 0)
						{
							int roleType = target.getInfo().roleType;
							if( (roleType != (int)MonsterRoleType.Leader) &&
								(roleType != (int)MonsterRoleType.Invader) &&
								(roleType != (int)MonsterRoleType.Smasher) )
							{
								return;
							}
						}
						else if((markType & (int)MonsterSkillMarkType.LimitLargeTarget) != 0)
						{
							int roleType = target.getInfo().roleType;
							if( (roleType != (int)MonsterRoleType.Crusher) &&
								(roleType != (int)MonsterRoleType.Hitter) &&
								(roleType != (int)MonsterRoleType.Striker) &&
								(roleType != (int)MonsterRoleType.Mystic) &&
								(roleType != (int)MonsterRoleType.Pastor))
							{
								return;
							}
						}
						else if((markType & (int)MonsterSkillMarkType.LimitSupporter) != 0)
						{
							int roleType = target.getInfo().roleType;
							if( (roleType == (int)MonsterRoleType.Mystic) ||
								(roleType == (int)MonsterRoleType.Pastor))
							{
								return;
							}
						}

						if(target.checkState((int)State.Flag.GHOST)) { return; }

						if(target.getAggroList().getHighestAggroMob() == _body ||
							target.getCurSkillTarget() == _body)
						{
							extras.Add(target);
							return;
						}

						targets.Add(target);
					}
				);

				// Every unfocused monster is taken, and extras only top the list up to
				// findLimitMobCount in the order found. Example: limit 3, one target and four
				// extras give the target plus the first two extras. With a limit of -1 no extras
				// are added.
				targetMobs.AddRange(targets);
				int targetMobCount = targetMobs.Count;
				if(targetMobCount < findLimitMobCount)
				{
					int addCount = findLimitMobCount - targetMobCount;
					int extraMobCount = extras.Count;
					for(int i = 0; i < addCount; i++)
					{
						if(i >= extraMobCount) { continue; }
						targetMobs.Add(extras[i]);
					}
				}
			}
			break;
		}

		// Each filter iterates a ToList copy so entries can be removed from targetMobs during the
		// loop. A monster survives this one only if its magic attribute shares a bit with
		// applyLimitMagicAttrType.
		foreach(Monster elem in targetMobs.ToList())
		{
			if((elem.getInfo().getMagicAttrType() & applyLimitMagicAttrType) == 0)
			{
				targetMobs.Remove(elem);
			}
		}

		foreach(Monster elem in targetMobs.ToList())
		{
			if(!MonsterRoleTypeUtil.isCompatible((MonsterRoleType)elem.getInfo().roleType, (MonsterRoleType)applyLimitRoleType))
			{
				targetMobs.Remove(elem);
			}
		}

		foreach(Monster elem in targetMobs.ToList())
		{
			if(!MonsterRaceTypeUtil.isCompatible(elem.getInfo().raceType, applyLimitRaceType))
			{
				targetMobs.Remove(elem);
			}
		}

		// A cap of -1 keeps every remaining candidate.
		if(findLimitMobCount == -1) return;
		
		if(targetMobs.Count > findLimitMobCount)
		{
			// Fisher-Yates shuffle driven by the world's random source, so which candidates
			// survive the cap is random.
			Monster[] elements = targetMobs.ToArray();
			int n = elements.Length;
			for(int i=n-1; i>0; i--)
			{
				int change = _body.getWorld().getRandom().Next() % (i+1);
				Monster temp = elements[i];
				Monster temp2= elements[change];
				elements[i] = temp2;
				elements[change] = temp;
			}

			targetMobs.Clear();
			// A given first target is put first and counts toward the cap even if the filters
			// removed it. The shuffled candidates fill the remaining slots, skipping the first
			// target so it is not added twice. Example: limit 3, first target A and shuffled C, A,
			// B, D give A, C, B.
			if(firstTarget != null)
			{
				targetMobs.Add(firstTarget);
			}

			int originIdx = 0;
			while(true)
			{

				if(targetMobs.Count == findLimitMobCount) break;

				if(elements[originIdx] == firstTarget)
				{
					originIdx++;
					continue;
				}
				else
				{
					targetMobs.Add(elements[originIdx]);
					originIdx++;
				}
			}

		}
	}


	/// <summary>
	/// Every trigger type numerically from OnWorldObjSkillAttacked to OnHeal, inclusive, counts as
	/// a reaction trigger.
	/// </summary>
	private bool isReactionSkill(SkillInfo info)
	{
		if((int)MonsterSkillTriggerType.OnWorldObjSkillAttacked <= info.header.triggerType &&
			(int)MonsterSkillTriggerType.OnHeal >= info.header.triggerType)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Fires at most one reaction skill for a trigger event and reports whether it did. Nothing
	/// fires while the reaction delay runs or while invoker is itself using a reaction skill, so
	/// reactions do not answer other reactions.
	/// </summary>
	public bool selectAndExecuteReactionSkill(int triggerType, Monster invoker, int damageType)
	{
		if(_reactionSkillDelay > 0)
		{
			return false;
		}

		if(invoker != null && invoker.getSelectedSkill() != null)
		{
			if(isReactionSkill(invoker.getSelectedSkill().getInfo()))
			{
				return false;
			}
		}

		// Reaction skills are scanned in stored order. The first one fired is usable, matches the
		// trigger type, passes the OnDamaged bit test against damageType, wins the per-mille roll
		// and finds a target.
		for(int i=0; i<_maxReactionSkills; i++)
		{
			if(_reactionSkills[i].canUse())
			{
				Skill skill = _reactionSkills[i];

				if(_body.isAdventurer() && !Global.checkType(skill.getInfo().header.skillMarkType, (int)MonsterSkillMarkType.AttackPassive))
				{
					continue;
				}

				if(skill.getInfo().header.triggerType == triggerType)
				{
					bool skipReactionSkill = false;
					int triggerSubInfo = skill.getInfo().header.triggerSubInfo;
					switch((MonsterSkillTriggerType)triggerType)
					{
					case MonsterSkillTriggerType.OnDamaged:
						if((damageType & triggerSubInfo) == 0)
						{
							skipReactionSkill = true;
						}
						break;
					}
					if(skipReactionSkill)
						continue;

					int random = skill.getInfo().header.useChance * 10;
					int rand = _body.getWorld().getRandom().Next(1, 1000);
					if(rand <= random)
					{
						// Targets are searched with invoker as first target; a reaction that finds
						// none moves on to the next reaction skill.
						List<Monster> targetMobs = new List<Monster>();
						List<Monster> subTargetMobs = new List<Monster>();
						getSkillTargetMobs(skill.getInfo(), invoker, ref targetMobs, ref subTargetMobs);
						if(targetMobs.Count == 0) { continue; }

						for(int j=0; j<targetMobs.Count; j++)
						{
							if((skill.getInfo().header.skillMarkType & (int)MonsterSkillMarkType.Curse) != 0)
							{
								if(!skill.canApplyCurse(_body, targetMobs[j])) continue;
							}
							if((skill.getInfo().header.skillMarkType & (int)MonsterSkillMarkType.BuffDebuff) != 0)
							{
								if(!skill.canApplyBuffDebuff(_body, targetMobs[j])) continue;
							}
							if((skill.getInfo().header.skillMarkType & (int)MonsterSkillMarkType.Bless) != 0)
							{
								if(!skill.canApplyBless(_body, targetMobs[j])) continue;
							}
						}

						// Launch and execute are reported back to back under a new event id, aimed
						// at the first target's position, with no collision check and no launch
						// state.
						Vec2 dest = targetMobs[0].getPos();
						int currEventId = EventIdGenerator.generate();
						_body.getProtocol().onMonsterLaunchSkill(currEventId, skill.getSkillType(), skill.getInfo().header.skillMarkType, _body, dest);
						_body.getProtocol().onMonsterExecuteSkill(currEventId, _body, dest, _body.getPos(), skill.getInfo().header.applyTargetType, skill.getInfo().header.applyAreaWidth, skill.getInfo().header.applyAreaHeight);

						_reactionSkills[i].execute(currEventId, invoker, _body, targetMobs, false);
						if(subTargetMobs.Count > 0)
						{
							_reactionSkills[i].execute(currEventId, invoker, _body, subTargetMobs, true);
						}

						// Only a positive move penalty is applied, and no action delay is added
						// for reactions.
						if(skill.getInfo().header.postMovePenaltyTime > 0)
						{
							_body.addMovePenaltyDelayTick(Global.timeToTick(skill.getInfo().header.postMovePenaltyTime));
						}
						skill.useCompleted();

						// Starts the shared reaction cooldown at the tick count Global.timeToTick
						// gives for 1500; update counts it down.
						_reactionSkillDelay = Global.timeToTick(1500);

						return true;
					}
				}
			}
		}
		return false;
	}

	public int getNewTypeSkillLevel()
	{
		// 0 when no new-type skill was equipped.
		return _newTypeSkill != null ? _newTypeSkill.getSkillLevel() : 0;
	}

	public Skill getNewTypeSkill()
	{
		return _newTypeSkill;
	}

	/// <summary>
	/// Runs the new-type skill at once with the body as first target, without selection, launch or
	/// collision checks, and returns true even when no target was found.
	/// </summary>
	public bool executeNewTypeSkill()
	{
		if(_newTypeSkill == null) { return false; }

		SkillInfo skillInfo = _newTypeSkill.getInfo();
		if(skillInfo == null) { return false; }

		List<Monster> targetMobs = new List<Monster>();
		List<Monster> subTargetMobs = new List<Monster>();
		Monster firstTarget = null;
		firstTarget = _body;
		getSkillTargetMobs(skillInfo, firstTarget, ref targetMobs, ref subTargetMobs);

		_body.getProtocol().onMonsterExecuteSkill(_curEventId, _body, firstTarget.getPos(), _body.getPos(), skillInfo.header.applyTargetType, skillInfo.header.applyAreaWidth, skillInfo.header.applyAreaHeight);
		_body.addMovePenaltyDelayTick(Global.timeToTick(skillInfo.header.postMovePenaltyTime));
		_body.addActionDelayTick(Global.timeToTick(skillInfo.header.postMovePenaltyTime));

		_newTypeSkill.useCompleted();
		_isSkillLaunched = false;
		_newTypeSkill.execute(-1, null, _body, targetMobs, false);
		if(subTargetMobs.Count > 0)
		{
			_newTypeSkill.execute(-1, null, _body, subTargetMobs, true);
		}
		return true;
	}
}
}
