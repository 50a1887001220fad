/*
 * Turns a TeamProxy's monsters into Combatant objects, parents them under this GameObject and
 * keeps them in a list. enter walks the proxy's monsters through enterMonster. enterMonster skips
 * dead, zero-HP or already-present monsters, then either spawns or hides them mid-battle, or at
 * setup may start a barrel entrance coroutine on the BattleScene. Morale sums HP across the list,
 * while leader and boss lookups go through the world rather than the local list. The proxy must be
 * set before any other member is used.
 */
using static Core.Sandbox;
using UnityEngine;
using System.Collections.Generic;

public class BattleTeam : MonoBehaviour
{
	private TeamProxy _proxy;
	public TeamProxy proxy { get { return _proxy; } set { _proxy = value; } }
	
	public string teamName { get { return _proxy.teamName; } }
	public int teamFlag { get { return _proxy.teamFlag; } }

	private readonly List<Combatant> _combatants = new List<Combatant>();
	public List<Combatant> combatants { get { return _combatants; } }

	/// <summary>
	/// -1 marks the total as not yet computed; the sum is cached on the first call, so combatants
	/// added afterwards are not counted.
	/// </summary>
	private int _maxMorale = -1;
	public int getMaxMorale() {
		if (_maxMorale != -1) { return _maxMorale; }
		_maxMorale = 0;
		foreach (var combatant in _combatants) {
			_maxMorale += combatant.proxy.getMaxHp();
		}
		return _maxMorale;
	}
	
	public int getCurrentMorale() {
		int morale = 0;
		foreach (var combatant in _combatants) {
			// Sums the displayed HP, truncating each combatant's value to int before adding.
			morale += (int)combatant.combatantHp.Appear;
		}
		return morale;
	}
	
	public Combatant findCombatant(string uid) {
		foreach (var combatant in _combatants) {
			if (combatant.monsterInfo._id == uid) {
				return combatant;
			}
		}
		return null;
	}
    
	/// <summary>
	/// Returns how many monsters were newly entered. When inBattle is false, it also clears the
	/// helper's isNew flag if the helper's team name matches this team's id.
	/// </summary>
	public int enter(bool inBattle = false) {
		int count = 0;
		for (int i = 0 ; i < _proxy.getMonsterNo() ; i++) {
			MonsterProxy monster = _proxy.getMonster(i);
			if(!enterMonster(monster, inBattle)) { continue; }
			++count;
		}
		if (!inBattle && BattleScene.Instance.param.helperInfo != null 
			&& BattleScene.Instance.param.helperInfo.teamName == _proxy.getTeamInfo()._id) {
			BattleScene.Instance.param.helperInfo.isNew = false;
		}
		return count;
	}

	public bool enterMonster(MonsterProxy monster, bool inBattle) {
		if (monster.isDead() || monster.getCurHp() <= 0) { return false; }

        // The lookup is world-wide, so a monster already present on any team is rejected.
        Combatant combatant = BattleScene.Instance.world.FindCombatant(monster.uid);
        if (combatant) return false;

        bool isHelperMonster = isHelper(monster);
        combatant = Combatant.Create(_proxy.teamFlag, monster, isHelperMonster);
        combatant.cachedTransform.parent = transform;
        _combatants.Add(combatant);
		
		// Mid-battle entries either spawn at once (zero delay) or stay hidden. Setup entries get a
		// barrel entrance only when combatant positions are not being restored.
		if (inBattle) {
			if (monster.isDisappeared()) {
                combatant.disappear(true);
			} else {
                combatant.spawn(0f);
			}
		} else {
			if (monster.isDisappeared()) {
				combatant.disappear(false);
			}
			BattleSceneParam param = BattleScene.Instance.param;
            if (!param.restoreCombatantPosition) {
                if (isHelperMonster && param.helperInfo != null) {
                    if (!param.replayMode && !combatant.proxy.didCombat()) {
                        BattleScene.Instance.StartCoroutine(combatant.startFromBarrel(BattlePlayer.Instance.HelperBarrelEffectDuration));
                    }
                } else if (param.isShiftedMonster(monster.uid)) {
                    BattleScene.Instance.StartCoroutine(combatant.startFromBarrel(BattlePlayer.Instance.HelperBarrelEffectDuration));
                } else if (param.isStarted && _proxy.teamFlag == 0 
                    && !combatant.proxy.didCombat() && !param.replayMode) {
                    BattleScene.Instance.StartCoroutine(combatant.startFromBarrel(BattlePlayer.Instance.HelperBarrelEffectDuration));
				}
			}
        }

        return true;
    }

    public Combatant getLeader() {
        MonsterProxy monster = _proxy.getLeader();
        return monster == null ? null : BattleScene.Instance.world.FindCombatant(monster.uid);
    }

	public Combatant getBoss(){
		MonsterProxy monster = _proxy.getBoss();
        return monster == null ? null : BattleScene.Instance.world.FindCombatant(monster.uid);
	}

    /// <summary>
    /// Writes the type and level from the tuple's x and y only when a leader skill exists;
    /// otherwise it leaves the refs unchanged and returns false.
    /// </summary>
    public bool getLeaderSkillInfo(ref int skillType, ref int skillLevel) {
        Core.Tuple2 skillInfo = _proxy.getLeaderSkill();
        if (skillInfo == null) { return false; }
        skillType = skillInfo.x;
        skillLevel = skillInfo.y;
        return true;
    }
	
	/// <summary>
	/// A monster counts as a helper if it carries a different non-empty team name, or if this whole
	/// team is flagged as a helper.
	/// </summary>
	private bool isHelper(MonsterProxy monster) {
		return (!string.IsNullOrEmpty(monster.teamName) && _proxy.teamName != monster.teamName) || _proxy.isHelper;
	}
	
	public int getSetBuff() {
		return _proxy.getTeamInfo().tactics.setBuffId;
	}
}
