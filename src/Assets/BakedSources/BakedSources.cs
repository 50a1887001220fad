/*
 * Runs one battle team of monsters and defines the schema types for the daily roulette, the
 * explorer-mode map and per-monster tactics settings. `init` binds the team to a world and a
 * team-info object and copies the mana settings. `spawnMember` fills the rosters, and
 * `onPrepareBattle` rebuilds the fighting lineup, the healer list and the vanguard. Each tick runs
 * `preUpdate`, then `update` for each member, then `postUpdate`. `shiftMembers` and
 * `autoShiftMembers` rewrite the tactics layout and rescale HP to the recalculated stats. At
 * battle end, functors walk the members that fought to fill a match record.
 */
namespace Core {
    /// <summary>
    /// Keeps several overlapping monster lists. `_allMembers` holds everything spawned,
    /// `_combatants` and `_healers` are rebuilt from it, and `_deadMembers` collects members that
    /// `update` takes out of the fight. Mana lives on the shared team-info object.
    /// </summary>
    public class MonsterTeam {
        /// <summary>
        /// Rebuilt and sorted by uid in `onPrepareBattle`. During a battle, `update` only removes
        /// entries from it, moving them to `_deadMembers`.
        /// </summary>
        private readonly System.Collections.Generic.List<Monster> _combatants = new System.Collections.Generic.List<Monster>();
        private MarchState _marchState;
        private MonsterTeamInfo _info;
        private int _teamIdx;
        private int _teamFlag;
        private int _teamNo;
        /// <summary>
        /// `_moveSpdAvr` and `_totalHp` are published by `postUpdate` from the `_tmp` accumulators.
        /// `preUpdate` zeroes those accumulators and `update` adds to them, so the three calls must
        /// run in that order each tick.
        /// </summary>
        private float _moveSpdAvr;
        private int _totalHp;
        private int _tmpTotalHp;
        private float _tmpTotalMoveSpeed;
        private BattleWorld _world;
        /// <summary>
        /// The combatant closest to the world center at the last `onPrepareBattle`. It keeps its
        /// previous value when that call finds no combatants.
        /// </summary>
        private Monster _vanguard;
        /// <summary>
        /// Only `update` adds entries here, and nothing in this class removes them, so members
        /// revived by `recoverHp` stay listed.
        /// </summary>
        private readonly System.Collections.Generic.List<Monster> _deadMembers = new System.Collections.Generic.List<Monster>();
        private readonly System.Collections.Generic.List<Monster> _allMembers = new System.Collections.Generic.List<Monster>();
        private bool _isHelper;
        /// <summary>
        /// Filled by two different rules. `spawnMember` uses the heal-skill battle type, while
        /// `onPrepareBattle` uses role types 3, 17 and 5.
        /// </summary>
        private readonly System.Collections.Generic.List<Monster> _healers = new System.Collections.Generic.List<Monster>();
        /// <summary>
        /// These mana defaults apply only until `init` overwrites them from the team info.
        /// </summary>
        private float _maxMana = 300;
        private float _manaPerTick = 10;
        private float _manaPerKill;
        private float _manaPerDeath;
        private float _manaToUseNewType = 200;
        private bool _autoUseNewType;
        /// <summary>
        /// Reads and writes go straight to the team-info object, so the pool survives anything that
        /// keeps that info, and `init` does not reset it.
        /// </summary>
        private float mana { get => _info.mana; set => _info.mana = value; }
        public float getMana() => mana;

        public float getMaxMana() => _maxMana;

        public float getManaPerTick() => _manaPerTick;

        public float getManaPerKill() => _manaPerKill;

        public float getManaPerDeath() => _manaPerDeath;

        public float getManaToUseNewType() => _manaToUseNewType;

        public MonsterTeamInfo getTeamInfo() => _info;

        public MarchState getMarchState() => _marchState;

        public void setMarchState(MarchState val) => _marchState = val;

        public Monster getVanguard() => _vanguard;

        public int getTeamIndex() => _teamIdx;

        public int getTeamFlag() => _teamFlag;

        public float getMoveSpeedAvr() => _moveSpdAvr;

        public int getTotalHp() => _totalHp;

        public System.Collections.Generic.List<Monster> getAllMembers() => _allMembers;

        public System.Collections.Generic.List<Monster> getCombatants() => _combatants;

        public System.Collections.Generic.List<Monster> getDeadMembers() => _deadMembers;

        public int getTeamNo() => _teamNo;

        public void setTeamNo(int val) => _teamNo = val;

        /// <summary>
        /// Must run before `onPrepareBattle` does anything, because that method returns early while
        /// `_world` is null. `applyAndCalcAll` runs first so the copied mana settings come from
        /// freshly recalculated info.
        /// </summary>
        public void init(BattleWorld world, MonsterTeamInfo teamInfo, int teamIdx, int teamFlag) {
            _info = teamInfo;
            _world = world;
            _teamIdx = teamIdx;
            _teamFlag = teamFlag;
            _info.applyAndCalcAll(true, true, true);
            _maxMana = _info.getMaxMana();
            _manaPerTick = _info.getManaPerTick();
            _manaPerKill = _info.getManaPerKill();
            _manaPerDeath = _info.getManaPerDeath();
            _manaToUseNewType = _info.getManaToUseNewType();
            _autoUseNewType = false;
        }

        /// <summary>
        /// Accepts a new tactics layout only if the living, valid monsters it lists fit the limits.
        /// Own-team monsters are counted in `num` and other teams' in `num2`. For example, with max
        /// 5 and min 3, four own monsters plus one helper pass, six own monsters fail, and two own
        /// monsters alone fail the minimum.
        /// </summary>
        public bool shiftMembers(TeamTacticsInfo teamTactics, int maxNumMonstersInTactics, int minNumMonstersInTactics) {
            int num = 0;
            int num2 = 0;
            for (int i = 0; i < teamTactics.personal.Count; i++) {
                Monster monster = findMemberByUid(teamTactics.personal[i].monsterUid);
                // Uids with no spawned member are skipped and do not count toward either limit.
                if (monster == null) {
                    continue;
                }

                if (monster.isDead() || monster.isInvalidTarget()) {
                    continue;
                }

                if (monster.getInfo().teamName != _info._id) {
                    num2++;
                }
                else {
                    num++;
                }
            }

            if (num > maxNumMonstersInTactics || num2 + num < minNumMonstersInTactics) {
                return false;
            }

            // The layout is stored before `getLeader` runs, because `getLeader` reads the tactics
            // from the team info.
            getTeamInfo().tactics = teamTactics;
            Monster leader = getLeader();
            if (leader != null && (leader.isDead() || leader.isInvalidTarget())) {
                MonsterTacticsInfo monsterTacticsInfo = getTeamInfo().tactics.findMonsterTactics(leader.getUid());
                if (monsterTacticsInfo != null) {
                    monsterTacticsInfo.isLeader = false;
                }
            }

            // After recalculating stats, each member keeps its HP proportion. Rounding goes up
            // when max HP grows and down when it shrinks. For example, 50/100 becomes 60/120 via
            // ceil, or 40/80 via floor.
            _info.applyAndCalcAll(true, true, true);
            foreach (Monster allMember in _allMembers) {
                int maxHp = allMember.getMaxHp();
                int curHp = allMember.getCurHp();
                int maxHp2 = allMember.getInfo().getMaxHp();
                int num3 = curHp;
                if (maxHp2 > maxHp) {
                    num3 = (int)System.Math.Ceiling((float)curHp * maxHp2 / maxHp);
                }
                else if (maxHp2 < maxHp) {
                    num3 = (int)System.Math.Floor((float)curHp * maxHp2 / maxHp);
                }

                // A living member never drops to zero from rescaling alone. For example, 1/100
                // rescaled to a max of 50 floors to 0 and is raised to 1.
                if (curHp > 0 && num3 <= 0) {
                    num3 = 1;
                }

                // Members whose max HP did not change keep their current HP as it is.
                if (maxHp2 != maxHp) {
                    allMember.setMaxHp(maxHp2);
                    allMember.setCurHp(num3);
                }
            }

            // Rebuilds the combatant list so the new layout takes effect.
            onPrepareBattle();
            return true;
        }

        /// <summary>
        /// Returns how many swaps it wrote into `teamTactics`, at most `remainedShiftNum`. Targets
        /// to replace are every dead member plus own-team combatants at 80% HP or less, lowest
        /// ratio first. The bench is every living, non-offering member not in the fight, strongest
        /// first. Each target tries up to three bench passes: same role, then same magic attribute,
        /// then any. Every pass requires the cost to fit, HP ratio at least the target's, and, for
        /// a living target, at least 70% of its battle power. For example, a target with 1000 power
        /// sets the bar at 700.
        /// </summary>
        public int autoShiftMembers(TeamTacticsInfo teamTactics, int maxNumMonstersInTactics, int minNumMonstersInTactics, int remainedShiftNum) {
            if (remainedShiftNum <= 0) {
                return 0;
            }

            System.Collections.Generic.List<Monster> list = new System.Collections.Generic.List<Monster>(_deadMembers);

            // Dead members come first in the list before sorting. Only living own-team combatants
            // are added, so helpers from other teams are never swapped out.
            list.InsertRange(list.Count, _combatants.FindAll(m => (m.getCurHpRatio() <= 80 && m.getInfo().teamName == _info._id) ? true : false));
            // The list is never null here. An empty list means nothing needs replacing.
            if (list == null || list.Count == 0) {
                return 0;
            }

            // Sorts by ascending HP ratio using subtraction, which is safe for percentage-sized
            // integers, so the most damaged targets get first pick of the bench.
            list.Sort((a, b) => a.getCurHpRatio() - b.getCurHpRatio());
            System.Collections.Generic.List<Monster> members = new System.Collections.Generic.List<Monster>(_allMembers);
            members.RemoveAll(m => {
                if (m.getInfo().isOffering()) {
                    return true;
                }

                if (_combatants.Contains(m)) {
                    return true;
                }

                if (m.isDead()) {
                    return true;
                }

                return false;
            });
            // Sorted by descending battle power, so the first match in each pass is the strongest
            // eligible bench member.
            members.Sort((a, b) => b.getInfo().getBattlePower() - a.getInfo().getBattlePower());
            int num = 0;
            // `num` is the cost currently used by own-team combatants. Each swap must keep it
            // within the team's max cost.
            foreach (Monster combatant in _combatants) {
                if (combatant.getInfo().teamName != _info._id) {
                    continue;
                }
                else {
                    num += combatant.getInfo().getCost();
                }
            }

            int maxCost = getTeamInfo().getMaxCost();
            int num2 = 0;
            foreach (Monster deadMember in list) {
                int battlePower = deadMember.getInfo().getBattlePower();
                // A dead target frees no cost, because dead members have left `_combatants` and
                // are not part of `num`. For example, with `num` 20 and max 25, replacing a living
                // cost-6 target allows a bench cost up to 11, while replacing a dead one allows up
                // to 5.
                int num3 = deadMember.isDead() ? 0 : deadMember.getInfo().getCost();
                int num4 = battlePower * 70 / 100;
                Monster monster = null;
                if (monster == null) {
                    foreach (Monster member in members) {
                        if (num - num3 + member.getInfo().getCost() > maxCost) {
                            continue;
                        }

                        if (member.getInfo().roleType != deadMember.getInfo().roleType) {
                            continue;
                        }

                        if (member.getCurHpRatio() < deadMember.getCurHpRatio()) {
                            continue;
                        }

                        if (!deadMember.isDead() && member.getInfo().getBattlePower() < num4) {
                            continue;
                        }

                        monster = member;
                        break;
                    }
                }

                if (monster == null) {
                    foreach (Monster member2 in members) {
                        if (num - num3 + member2.getInfo().getCost() > maxCost) {
                            continue;
                        }

                        if (member2.getInfo().getMagicAttrType() != deadMember.getInfo().getMagicAttrType()) {
                            continue;
                        }

                        if (member2.getCurHpRatio() < deadMember.getCurHpRatio()) {
                            continue;
                        }

                        if (!deadMember.isDead() && member2.getInfo().getBattlePower() < num4) {
                            continue;
                        }

                        monster = member2;
                        break;
                    }
                }

                if (monster == null) {
                    foreach (Monster monster2 in members) {
                        if (num - num3 + monster2.getInfo().getCost() > maxCost) {
                            continue;
                        }

                        if (monster2.getCurHpRatio() < deadMember.getCurHpRatio()) {
                            continue;
                        }

                        if (!deadMember.isDead() && monster2.getInfo().getBattlePower() < num4) {
                            continue;
                        }

                        monster = monster2;
                        break;
                    }
                }

                if (monster != null) {
                    // A swap is only made if the target has an entry in the layout. The
                    // replacement takes over that entry's grid cell. Targets without an entry are
                    // skipped and not counted.
                    MonsterTacticsInfo monsterTacticsInfo = teamTactics.find(deadMember.getInfo()._id);
                    if (monsterTacticsInfo != null) {
                        int posx = monsterTacticsInfo.posx;
                        int posy = monsterTacticsInfo.posy;
                        teamTactics.remove(deadMember.getInfo()._id);
                        teamTactics.change(monster.getInfo(), posx, posy, false);
                        num -= num3;
                        num += monster.getInfo().getCost();
                        // Removing the chosen member from the bench stops it from being picked for
                        // a later target.
                        members.Remove(monster);
                        num2++;
                        if (num2 >= remainedShiftNum) {
                            break;
                        }
                    }
                    else {
                        continue;
                    }
                }
            }

            // The count returned reflects the edits already made to `teamTactics`. The result of
            // `shiftMembers` does not change it.
            if (num2 > 0) {
                shiftMembers(teamTactics, maxNumMonstersInTactics, minNumMonstersInTactics);
            }

            return num2;
        }

        /// <summary>
        /// Clears the died flag and restores full HP for every member, including benched and dead
        /// ones. It then rebuilds the lineup from the recalculated stats.
        /// </summary>
        public void recoverHp() {
            _info.applyAndCalcAll(true, true, true);
            foreach (Monster allMember in _allMembers) {
                allMember.setDidDead(false);
                allMember.setCurHp(allMember.getMaxHp());
            }

            onPrepareBattle();
        }

        /// <summary>
        /// In-tactics members join the fight immediately. `onPrepareBattle` later rebuilds
        /// `_combatants` and `_healers` with its own rules.
        /// </summary>
        public void spawnMember(Monster member) {
            _allMembers.Add(member);
            if (member.getInfo().isInTactics()) {
                _combatants.Add(member);
                if (MonsterBattleTypeUtil.hasHealSkill((MonsterBattleType)member.getInfo().getBattleType())) {
                    _healers.Add(member);
                }
            }
        }

        /// <summary>
        /// Stops at the first id match. If that member is dead or invalid, it returns null instead
        /// of searching further.
        /// </summary>
        public Monster findMember(int memberId) {
            foreach (Monster combatant in _combatants) {
                if (combatant.getId() == memberId) {
                    if (combatant.isDead() || combatant.isInvalidTarget()) {
                        return null;
                    }

                    return combatant;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches all members, including dead and benched ones, matching the info `_id` rather
        /// than the numeric id.
        /// </summary>
        public Monster findMemberByUid(string uid) {
            foreach (Monster allMember in _allMembers) {
                if (allMember.getInfo()._id == uid) {
                    return allMember;
                }
            }

            return null;
        }

        /// <summary>
        /// Skips dead or despawned members. Unless `includeDynamicSpawn` is set, it also skips
        /// members outside the tactics and dynamic spawns, so `list2` can only fill when that flag
        /// is true. Cells of non-dynamic combatants go into `list` as occupied. Each dynamic spawn
        /// then takes the first free cell its role prefers, and that cell is marked occupied so the
        /// next spawn cannot take it.
        /// </summary>
        public void onPrepareBattle(bool includeDynamicSpawn = false) {
            if (_world == null) {
                return;
            }

            _combatants.Clear();
            _healers.Clear();
            System.Collections.Generic.List<GridPos> list = new System.Collections.Generic.List<GridPos>();
            System.Collections.Generic.List<Monster> list2 = new System.Collections.Generic.List<Monster>();
            foreach (Monster allMember in _allMembers) {
                if (allMember.isDead() || allMember.isDespawn()) {
                    continue;
                }

                if (!includeDynamicSpawn && (!allMember.getInfo().isInTactics() || allMember.isDynamicSpawn())) {
                    continue;
                }

                _combatants.Add(allMember);
                if (allMember.getInfo().roleType == 3 || allMember.getInfo().roleType == 17 || allMember.getInfo().roleType == 5) {
                    _healers.Add(allMember);
                }

                if (!allMember.isDynamicSpawn()) {
                    list.Add(allMember.getInfo().getTacticsPos());
                }
                else {
                    list2.Add(allMember);
                }
            }

            // Sorting by uid makes the combatant and healer order independent of spawn order.
            // Later loops, such as the vanguard choice, depend on this order.
            _combatants.Sort((a, b) => a.getUid().CompareTo(b.getUid()));
            _healers.Sort((a, b) => a.getUid().CompareTo(b.getUid()));
            foreach (Monster item in list2) {
                System.Collections.Generic.List<GridPos> list3 = new System.Collections.Generic.List<GridPos>();
                Util.getTacticsPositionList(item.getInfo().roleType, ref list3, list);
                // A dynamic spawn with no free preferred cell keeps whatever tactics position it
                // already had.
                if (list3.Count == 0) {
                    continue;
                }

                item.getInfo().setTacticsPos(list3[0].x, list3[0].y);
                list.Add(list3[0]);
            }

            // Every combatant is reset after its tactics position has been settled.
            _combatants.ForEach(delegate (Monster member) {
                member.reset();
            });
            // Picks the combatant nearest the world center. The comparison is strict, so on a tie
            // the earlier one in uid order wins. The 1E+08 start value is replaced by the first
            // combatant.
            Vec2 worldCenter = _world.getWorldCenter();
            float num = 1E+08f;
            Monster monster = null;
            foreach (Monster combatant in _combatants) {
                if (monster == null) {
                    monster = combatant;
                    num = combatant.getPos().getDist(worldCenter);
                    continue;
                }

                float dist = combatant.getPos().getDist(worldCenter);
                if (dist < num) {
                    num = dist;
                    monster = combatant;
                }
            }

            if (monster != null) {
                _vanguard = monster;
            }
        }

        /// <summary>
        /// Does nothing before `init`, because `_world` is still null.
        /// </summary>
        public void onMarchEnd() {
            if (_world != null) {
                setMarchState(MarchState.None);
                _combatants.ForEach(delegate (Monster member) {
                    member.onMarchEnd();
                });
            }
        }

        /// <summary>
        /// Only the first personal entry flagged as leader counts. If that monster is missing, dead
        /// or invalid, the method returns null without checking other flagged entries.
        /// </summary>
        public Monster getLeader() {
            for (int i = 0; i < getTeamInfo().tactics.personal.Count; i++) {
                if (getTeamInfo().tactics.personal[i].isLeader) {
                    Monster monster = findMemberByUid(getTeamInfo().tactics.personal[i].monsterUid);
                    if (monster == null || monster.isDead() || monster.isInvalidTarget()) {
                        return null;
                    }

                    return monster;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the leader flag only on entries whose uid matches the monster and clears it on
        /// every other entry. Passing null clears all of them.
        /// </summary>
        public void setLeader(Monster monster) {
            for (int i = 0; i < getTeamInfo().tactics.personal.Count; i++) {
                MonsterTacticsInfo monsterTacticsInfo = getTeamInfo().tactics.personal[i];
                if (monster != null && monsterTacticsInfo.monsterUid == monster.getUid()) {
                    monsterTacticsInfo.isLeader = true;
                }
                else {
                    monsterTacticsInfo.isLeader = false;
                }
            }
        }

        /// <summary>
        /// Returns the first boss in spawn order, even if it is dead.
        /// </summary>
        public Monster getBoss() {
            foreach (Monster allMember in _allMembers) {
                if (allMember.getInfo().isBoss()) {
                    return allMember;
                }
            }

            return null;
        }

        /// <summary>
        /// `outMinDist` is both the cap and the result, so callers can chain this across teams. It
        /// returns true only if this call found something closer. For example, with `outMinDist` 10
        /// and members at 12 and 7, it returns the member at 7 and sets 7.
        /// </summary>
        public bool getNearestMember(Vec2 centerPos, int roleFilter, System.Collections.Generic.List<int> idFilter, ref float outMinDist, ref Monster outNearestMember) {
            bool result = false;
            foreach (Monster combatant in _combatants) {
                if (combatant.isDead() || combatant.isInvalidTarget()) {
                    continue;
                }

                bool flag = false;
                for (int i = 0; i < idFilter.Count; i++) {
                    if (idFilter[i] == combatant.getId()) {
                        flag = true;
                        break;
                    }
                }

                // Members whose id is in `idFilter`, or whose role is not compatible with
                // `roleFilter`, are never chosen.
                if (flag || !MonsterRoleTypeUtil.isCompatible((MonsterRoleType)combatant.getInfo().roleType, (MonsterRoleType)roleFilter)) {
                    continue;
                }

                float dist = centerPos.getDist(combatant.getPos());
                if (dist < outMinDist) {
                    outMinDist = dist;
                    outNearestMember = combatant;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true for an empty list, which is the state once `update` has moved every fallen
        /// combatant to `_deadMembers`.
        /// </summary>
        public bool isAllDead() {
            foreach (Monster combatant in _combatants) {
                if (!combatant.isDead() && !combatant.isDespawn()) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Mana gain is capped. For example, 295 plus 10 with a max of 300 gives 300. With auto-use
        /// on and enough mana, the member to use its new type is chosen by score. Members that
        /// cannot use it, or whose grade is below 2, score 0. Members above 60% HP score 10000 ×
        /// skill level + 100 × battle power + HP ratio, and the rest score just their ratio. For
        /// example, level 2, power 50 and 90% scores 25090, while a 40% member scores 40.
        /// </summary>
        public void preUpdate() {
            _tmpTotalMoveSpeed = 0f;
            _tmpTotalHp = 0;
            mana += _manaPerTick;
            if (mana > _maxMana) {
                mana = _maxMana;
            }

            if (_autoUseNewType && getMana() >= getManaToUseNewType()) {
                Monster best = ContainerExtention.Max(_combatants, delegate (Monster monster) {
                    if (!monster.canUseNewType()) {
                        return 0;
                    }

                    if (monster.getInfo().grade < 2) {
                        return 0;
                    }

                    int curHpRatio = monster.getCurHpRatio();
                    return (curHpRatio > 60) ? (10000 * monster.getNewTypeSkillLevel() + 100 * monster.getInfo().getBattlePower() + curHpRatio) : curHpRatio;
                });
                // The checks are repeated because `Max` can still return a member that scored 0
                // when none qualify.
                if (best != null && best.canUseNewType() && best.getInfo().grade >= 2) {
                    best.getBrain().useNewType();
                }
            }
        }

        /// <summary>
        /// A dead or despawned member is moved to `_deadMembers` once. The loop breaks right after
        /// `Remove`, which avoids continuing to enumerate a list that has just changed. Living
        /// members add to this tick's totals.
        /// </summary>
        public void update(Monster member) {
            if (member.isDead() || member.isDespawn()) {
                foreach (Monster combatant in _combatants) {
                    if (combatant.getId() == member.getId()) {
                        _combatants.Remove(member);
                        _deadMembers.Add(member);
                        break;
                    }
                }
            }
            else {
                _tmpTotalMoveSpeed += member.getMoveSpeed();
                _tmpTotalHp += member.getCurHp();
            }
        }

        /// <summary>
        /// Averages over the combatants still listed after this tick's removals, and gives 0 when
        /// none remain.
        /// </summary>
        public void postUpdate() {
            _moveSpdAvr = 0f;
            if (_combatants.Count > 0) {
                _moveSpdAvr = _tmpTotalMoveSpeed / _combatants.Count;
            }

            _totalHp = _tmpTotalHp;
        }

        /// <summary>
        /// Clears MVP and score for every member before `refreshRecord` fills the match record.
        /// `onBattleEnd` then runs on each member that took part.
        /// </summary>
        public void onBattleEnd(BattleHistory.MatchRecord record, out Monster out1stKiller, out Monster out1stAssister) {
            foreach (Monster allMember in _allMembers) {
                allMember.getRecord().isMvp = false;
                allMember.getRecord().score = 0;
            }

            refreshRecord(record, out out1stKiller, out out1stAssister);
            BattleEndFunctor functor = new BattleEndFunctor();
            iteratorDidCombatMembers(functor);
        }

        private void refreshRecord(BattleHistory.MatchRecord record, out Monster outMostKiller, out Monster outMostAssistor) {
            // The functor's constructor registers this team in the record before any counts are
            // added.
            RecordUpdateFunctor recordUpdateFunctor = new RecordUpdateFunctor(_info._id, getTeamFlag(), record);
            iteratorDidCombatMembers(recordUpdateFunctor);
            outMostKiller = recordUpdateFunctor.mostKiller;
            outMostAssistor = recordUpdateFunctor.mostAssister;
        }

        /// <summary>
        /// Skips `self` by reference and any dead or invalid ally. It returns null when no other
        /// ally qualifies, and the earlier entry wins on equal distance.
        /// </summary>
        public Monster findNearestAlly(Monster self) {
            float num = 1E+09f;
            Monster result = null;
            for (int i = 0; i < _combatants.Count; i++) {
                if (self == _combatants[i]) {
                    continue;
                }

                if (_combatants[i].isDead() || _combatants[i].isInvalidTarget()) {
                    continue;
                }

                float dist = _combatants[i].getPos().getDist(self.getPos());
                if (dist < num) {
                    num = dist;
                    result = _combatants[i];
                }
            }

            return result;
        }

        /// <summary>
        /// The healer list can include the asking monster itself, because nothing here excludes it.
        /// </summary>
        public Monster findNearestHealer(Vec2 pos) {
            float num = 1E+09f;
            Monster result = null;
            for (int i = 0; i < _healers.Count; i++) {
                if (_healers[i].isDead() || _healers[i].isInvalidTarget()) {
                    continue;
                }

                float dist = _healers[i].getPos().getDist(pos);
                if (dist < num) {
                    num = dist;
                    result = _healers[i];
                }
            }

            return result;
        }

        /// <summary>
        /// Visits members from the full roster, including dead and benched ones, but only those
        /// that fought.
        /// </summary>
        public void iteratorDidCombatMembers(Functor functor) {
            foreach (Monster allMember in _allMembers) {
                if (!allMember.didCombat()) {
                    continue;
                }

                functor.execute(allMember);
            }
        }

        public void setHelper(bool val) => _isHelper = val;

        public bool isHelper() => _isHelper;

        /// <summary>
        /// Sums only living, valid combatants, so the total drops as members fall.
        /// </summary>
        public int getBattlePower() {
            int num = 0;
            foreach (Monster combatant in _combatants) {
                if (combatant.isDead() || combatant.isInvalidTarget()) {
                    continue;
                }

                num += combatant.getInfo().getBattlePower();
            }

            return num;
        }

        public void recoverManaByDeath() {
            mana += _manaPerDeath;
            if (mana > _maxMana) {
                mana = _maxMana;
            }
        }

        public void recoverManaByKill() {
            mana += _manaPerKill;
            if (mana > _maxMana) {
                mana = _maxMana;
            }
        }

        /// <summary>
        /// All-or-nothing. For example, 250 mana pays 200 and leaves 50, while 150 mana returns
        /// false and stays unchanged.
        /// </summary>
        public bool useManaByNewType() {
            if (mana < _manaToUseNewType) {
                return false;
            }

            mana -= _manaToUseNewType;
            return true;
        }

        public void setAutoUseNewType(bool val) => _autoUseNewType = val;

        public void clearNewType() {
            foreach (Monster allMember in _allMembers) {
                allMember.removeNewType();
            }
        }

        public static class Util {
            private const int FrontLine = 5;

            private const int MidLine = 3;

            private const int BackLine = 1;

            /// <summary>
            /// Builds a role's preferred grid cells row by row, with columns 0 to 6. Defenders
            /// prefer rows 5, 4, 3, warriors 4, 3, 5, the melee roles listed 3, 4, 5, and ranged
            /// and support roles 1, 2, 0. Any other role gets an empty list. Cells in
            /// `exclusiveList` are then removed. For example, a warrior with (4,0) taken starts at
            /// (4,1).
            /// </summary>
            public static void getTacticsPositionList(int roleType, ref System.Collections.Generic.List<GridPos> list, System.Collections.Generic.List<GridPos> exclusiveList) {
                list.Clear();
                switch ((MonsterRoleType)roleType) {
                case MonsterRoleType.Defender:
                case MonsterRoleType.NewDefender:
                for (int j = 0; j <= 6; j++) {
                    list.Add(new GridPos(5, j));
                }

                for (int k = 0; k <= 6; k++) {
                    list.Add(new GridPos(4, k));
                }

                for (int l = 0; l <= 6; l++) {
                    list.Add(new GridPos(3, l));
                }

                break;
                case MonsterRoleType.Warrior:
                case MonsterRoleType.NewWarrior:
                for (int m = 0; m <= 6; m++) {
                    list.Add(new GridPos(4, m));
                }

                for (int n = 0; n <= 6; n++) {
                    list.Add(new GridPos(3, n));
                }

                for (int num = 0; num <= 6; num++) {
                    list.Add(new GridPos(5, num));
                }

                break;
                case MonsterRoleType.Assassin:
                for (int num2 = 0; num2 <= 6; num2++) {
                    list.Add(new GridPos(3, num2));
                }

                for (int num3 = 0; num3 <= 6; num3++) {
                    list.Add(new GridPos(4, num3));
                }

                for (int num4 = 0; num4 <= 6; num4++) {
                    list.Add(new GridPos(5, num4));
                }

                break;
                case MonsterRoleType.Fighter:
                for (int num5 = 0; num5 <= 6; num5++) {
                    list.Add(new GridPos(3, num5));
                }

                for (int num6 = 0; num6 <= 6; num6++) {
                    list.Add(new GridPos(4, num6));
                }

                for (int num7 = 0; num7 <= 6; num7++) {
                    list.Add(new GridPos(5, num7));
                }

                break;
                case MonsterRoleType.StickMan:
                for (int num8 = 0; num8 <= 6; num8++) {
                    list.Add(new GridPos(3, num8));
                }

                for (int num9 = 0; num9 <= 6; num9++) {
                    list.Add(new GridPos(4, num9));
                }

                for (int num10 = 0; num10 <= 6; num10++) {
                    list.Add(new GridPos(5, num10));
                }

                break;
                case MonsterRoleType.SwordMan:
                case MonsterRoleType.BigSwordMan:
                case MonsterRoleType.ShortSwordMan:
                case MonsterRoleType.NewSwordMan:
                for (int num11 = 0; num11 <= 6; num11++) {
                    list.Add(new GridPos(3, num11));
                }

                for (int num12 = 0; num12 <= 6; num12++) {
                    list.Add(new GridPos(4, num12));
                }

                for (int num13 = 0; num13 <= 6; num13++) {
                    list.Add(new GridPos(5, num13));
                }

                break;
                case MonsterRoleType.Healer:
                case MonsterRoleType.Archer:
                case MonsterRoleType.Wizard:
                case MonsterRoleType.Sniper:
                case MonsterRoleType.NewHealer:
                case MonsterRoleType.NewArcher:
                case MonsterRoleType.WizardImp:
                case MonsterRoleType.WhipMan:
                for (int num14 = 0; num14 <= 6; num14++) {
                    list.Add(new GridPos(1, num14));
                }

                for (int num15 = 0; num15 <= 6; num15++) {
                    list.Add(new GridPos(2, num15));
                }

                for (int num16 = 0; num16 <= 6; num16++) {
                    list.Add(new GridPos(0, num16));
                }

                break;
                }

                // Iterates over an array copy because matching cells are removed from `list`
                // during the loop.
                GridPos[] array = list.ToArray();
                foreach (GridPos gridPos in array) {
                    bool flag = false;
                    for (int num17 = 0; num17 < exclusiveList.Count; num17++) {
                        if (exclusiveList[num17].x == gridPos.x && exclusiveList[num17].y == gridPos.y) {
                            flag = true;
                        }
                    }

                    if (!flag) {
                        continue;
                    }

                    for (int num18 = 0; num18 < list.Count; num18++) {
                        if (list[num18].x == gridPos.x && list[num18].y == gridPos.y) {
                            list.RemoveAt(num18);
                            break;
                        }
                    }
                }
            }
        }

        private class BattleEndFunctor : Functor {
            public void execute(Monster member) => member.onBattleEnd();
        }

        /// <summary>
        /// Adds each fought member's kills, damage and harm to the team totals, and counts a death
        /// for each one now dead. The top killer and top assister change only on a strictly higher
        /// count, so ties keep the earlier member. Members with zero kills or zero assists are
        /// never picked, so both can stay null.
        /// </summary>
        private class RecordUpdateFunctor : Functor {
            public Monster mostKiller;

            public Monster mostAssister;

            public BattleHistory.MatchRecord record;

            public string teamName;

            public int teamFlag;

            public RecordUpdateFunctor(string teamName, int teamFlag, BattleHistory.MatchRecord record) {
                this.teamName = teamName;
                this.teamFlag = teamFlag;
                this.record = record;
                this.record.addTeam(this.teamName, this.teamFlag);
            }

            public void execute(Monster member) {
                record.incKillCount(teamName, member.getRecord().kill);
                record.incTotalDamage(teamName, member.getRecord().damage);
                record.incTotalHarm(teamName, member.getRecord().harm);
                if (member.isDead()) {
                    record.incDeathCount(teamName, 1);
                }

                if (member.getRecord().kill > 0) {
                    if (mostKiller == null) {
                        mostKiller = member;
                    }
                    else if (mostKiller.getRecord().kill < member.getRecord().kill) {
                        mostKiller = member;
                    }
                }

                if (member.getRecord().assist > 0) {
                    if (mostAssister == null) {
                        mostAssister = member;
                        return;
                    }

                    if (mostAssister.getRecord().assist < member.getRecord().assist) {
                        mostAssister = member;
                    }
                }
            }
        }

        /// <summary>
        /// Callback that `iteratorDidCombatMembers` runs once per member that fought.
        /// </summary>
        public interface Functor {
            void execute(Monster monster);
        }
    }
}

namespace Core {
    /// <summary>
    /// Plain data with four integer fields and no behavior.
    /// </summary>
    public class DailyRouletteItemSchema {
        public int type;

        public int x;

        public int y;

        public int chance;
    }
}

namespace Core {
    /// <summary>
    /// `Clone` builds a new node, copying the scalar fields and passing `linked` through
    /// `ContainerExtention.Clone`.
    /// </summary>
    public class ExplorerModeMapNodeSchema : System.ICloneable {
        public enum State {
            Start,
            Normal,
            Boss,
            Treasure,
            Help,
            Cleared,
        }

        public int area;

        public int nodeId;

        /// <summary>
        /// Holds a `State` value as an int: Start 0, Normal 1, Boss 2, Treasure 3, Help 4, Cleared
        /// 5.
        /// </summary>
        public int state;

        public System.Collections.Generic.List<int> linked = new System.Collections.Generic.List<int>();

        public int presetId;

        public int mapType;

        public object Clone() {
            ExplorerModeMapNodeSchema explorerModeMapNodeSchema = new ExplorerModeMapNodeSchema();
            explorerModeMapNodeSchema.area = area;
            explorerModeMapNodeSchema.nodeId = nodeId;
            explorerModeMapNodeSchema.state = state;
            explorerModeMapNodeSchema.linked = ContainerExtention.Clone(linked);
            explorerModeMapNodeSchema.presetId = presetId;
            explorerModeMapNodeSchema.mapType = mapType;
            return explorerModeMapNodeSchema;
        }

        /// <summary>
        /// Start, Help and Cleared all count as cleared, so Help nodes unlock their neighbors while
        /// `canBattle` still allows a fight there.
        /// </summary>
        internal bool IsCleared() => state == 0 || state == 5 || state == 4;

        internal bool canBattle() => state != 0 && state != 5;
    }
}

namespace Core {
    /// <summary>
    /// Pairs a monster uid with its remaining HP for explorer mode.
    /// </summary>
    public class ExplorerModePersonalSchema : System.ICloneable {
        public string monsterUid;

        public int remainHp;

        public object Clone() {
            ExplorerModePersonalSchema explorerModePersonalSchema = new ExplorerModePersonalSchema();
            explorerModePersonalSchema.monsterUid = monsterUid;
            explorerModePersonalSchema.remainHp = remainHp;
            return explorerModePersonalSchema;
        }
    }
}

namespace Core {
    public class ExplorerModeSchema : System.ICloneable {
        public System.Collections.Generic.List<ExplorerModePersonalSchema> personal;
        public System.Collections.Generic.List<ExplorerModeMapNodeSchema> nodes;
        public int battleCount;
        public int resetCount;
        public int turnCount;

        public object Clone() {
            ExplorerModeSchema explorerModeSchema = new ExplorerModeSchema();
            explorerModeSchema.personal = ContainerExtention.Clone(personal);
            explorerModeSchema.nodes = ContainerExtention.Clone(nodes);
            explorerModeSchema.battleCount = battleCount;
            explorerModeSchema.resetCount = resetCount;
            explorerModeSchema.turnCount = turnCount;
            return explorerModeSchema;
        }

        /// <summary>
        /// A monster with no entry reads as 999999 rather than failing.
        /// </summary>
        public int getRemainHp(string monsterUid) {
            foreach (ExplorerModePersonalSchema item in personal) {
                if (item.monsterUid == monsterUid) {
                    return item.remainHp;
                }
            }

            return 999999;
        }

        /// <summary>
        /// Returns null when no node has that id.
        /// </summary>
        public ExplorerModeMapNodeSchema getNode(int nodeId) => nodes.Find(n => n.nodeId == nodeId);

        /// <summary>
        /// If no node has that id, `FindIndex` gives -1 and the assignment throws
        /// `ArgumentOutOfRangeException`.
        /// </summary>
        public void setNode(int nodeId, ExplorerModeMapNodeSchema node) {
            int index = nodes.FindIndex(n => n.nodeId == nodeId);
            nodes[index] = node;
        }

        /// <summary>
        /// Uses `nodeId` and the `linked` entries as list positions, while `getNode` searches the
        /// `nodeId` field. A node is open if it is cleared itself or any linked node is. For
        /// example, node 3 linked to [1, 4] opens once node 1 is Cleared.
        /// </summary>
        public bool isLocked(int nodeId) {
            ExplorerModeMapNodeSchema explorerModeMapNodeSchema = nodes[nodeId];
            if (explorerModeMapNodeSchema.IsCleared()) {
                return false;
            }

            foreach (int item in explorerModeMapNodeSchema.linked) {
                ExplorerModeMapNodeSchema explorerModeMapNodeSchema2 = nodes[item];
                if (explorerModeMapNodeSchema2.IsCleared()) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Needs the node to be unlocked and its state to be neither Start nor Cleared.
        /// </summary>
        public bool canBattle(int nodeId) {
            if (isLocked(nodeId)) {
                return false;
            }

            ExplorerModeMapNodeSchema explorerModeMapNodeSchema = nodes[nodeId];
            return explorerModeMapNodeSchema.canBattle();
        }
    }
}

namespace Core {
    /// <summary>
    /// One monster's cell and behavior steps within a team tactics layout. `isLeader` is read and
    /// written by `MonsterTeam.getLeader` and `setLeader`.
    /// </summary>
    public class MonsterTacticsInfo : System.ICloneable {
        [ObjectID]
        public string monsterUid;

        public int posx;

        public int posy;

        public int aggressionStep;

        public int attackPriorityStep;

        public bool isLeader;

        public MonsterTacticsInfo() {
            monsterUid = string.Empty;
            posx = 0;
            posy = 0;
            aggressionStep = 0;
            attackPriorityStep = 0;
            isLeader = false;
        }

        public object Clone() {
            MonsterTacticsInfo monsterTacticsInfo = new MonsterTacticsInfo();
            monsterTacticsInfo.monsterUid = monsterUid;
            monsterTacticsInfo.posx = posx;
            monsterTacticsInfo.posy = posy;
            monsterTacticsInfo.aggressionStep = aggressionStep;
            monsterTacticsInfo.attackPriorityStep = attackPriorityStep;
            monsterTacticsInfo.isLeader = isLeader;
            return monsterTacticsInfo;
        }

        /// <summary>
        /// Steps are stored in quarters. For example, step 2 reads as 0.5, and setting 0.6
        /// truncates 2.4 to step 2. Neither setter clamps, so a ratio above 1 gives a step above 4.
        /// </summary>
        public float getAggressionStepRatio() => aggressionStep / 4f;

        public float getAttackPriorityStep() => attackPriorityStep / 4f;

        public void setAggressionStepByRatio(float val) => aggressionStep = (int)(val * 4f);

        public void setAttackPriorityStepByRatio(float val) => attackPriorityStep = (int)(val * 4f);
    }
}
