/*
 * Exposes the battle simulation through static entry points and three thin proxy classes.
 * createWorld or loadReplay yields a WorldProxy around a BattleWorld; the world proxy adds teams
 * from JSON, stage, raid or survival data and returns TeamProxy objects, which in turn hand out
 * MonsterProxy wrappers for single monsters. Callers then drive the simulation with updateWorld,
 * change line-ups with timeout or shiftMembers, and read mode-specific reports, scores and
 * snapshots. The static side also offers seeded test team and monster generators, gotcha rolls
 * from one clock-seeded generator, reward calculation on cloned team data, and a one-off targeting
 * preview. Each world built here takes its id from the shared _idSeed counter.
 */
using System;
using System.Collections.Generic;
using Core;
using LitJson;
using Snapshot = Core.Snapshot;

namespace Core
{
    public static class Sandbox
    {
        
        /// <summary>
        /// Shared by createWorld and getTargetingInfo and pre-incremented there, so the first world
        /// gets id 1 and each later one the next integer.
        /// </summary>
        private static int _idSeed = 0;
        /// <summary>
        /// One generator reused by testGotcha and testGotchaMonster. It is seeded once from the
        /// clock ticks cast to int, so successive rolls continue one random sequence and results
        /// differ between runs.
        /// </summary>
        private static readonly MonsterGenerator _testGotchaGen = new MonsterGenerator((int)DateTime.Now.Ticks);

        /// <summary>
        /// Builds a fresh world with the next id and wraps it. The bool from create is not checked
        /// here, so a proxy is returned whatever create reports; getTargetingInfo does check it.
        /// </summary>
        public static WorldProxy createWorld(BattleType battleType, int seed, int cellSize, int gridWidth, int gridHeight)
        {
            var world = new BattleWorld(++_idSeed);
            world.create(battleType, seed, cellSize, gridWidth, gridHeight);
            return new WorldProxy(world);
        } 

        /// <summary>
        /// Null when the replay manager returns no world for the id, so callers must check before
        /// using the proxy.
        /// </summary>
        public static WorldProxy loadReplay(int id)
        {
            var world = Core.Replay.Manager.instance.load(id);
            if (world == null) return null;
            return new WorldProxy(world);
        }


        /// <summary>
        /// Loads the replay into a throwaway world, runs it through update(-1) and reports
        /// accumTick afterwards as the length. 0 means the manager had no replay for the id. Each
        /// call replays from the start, so the cost grows with the replay's length.
        /// </summary>
        public static int getReplayLength(int id)
        {
            var world = Core.Replay.Manager.instance.load(id);
            if (world == null) return 0;
            world.update (-1);
            return world.accumTick;
        }

        
        
        /// <summary>
        /// Wrapper over one MonsterTeam. Every monster getter wraps the live Monster in a new
        /// MonsterProxy, so two calls give distinct proxy objects over the same monster.
        /// </summary>
        [Serializable]
        public class TeamProxy
        {
            // values of teamFlag (the player is team 0)
            public static class Flags
            {
                public const int Player = (int)TeamFlag.red;
                public const int Enemy = (int)TeamFlag.blue;
            }

            private MonsterTeam _team;

            public TeamProxy(MonsterTeam team)
            {
                _team = team;
            }

            public string teamName {get{return _team.getTeamInfo()._id;}}
            public int teamFlag { get { return _team.getTeamFlag(); } }
            /// <summary>
            /// Reports false in every case; setHelper passes its value on to the team without
            /// affecting this property.
            /// </summary>
            public bool isHelper { get { return false; } }
            /// <summary>
            /// Counts combatants only, the same list getMonster indexes into.
            /// </summary>
            public int getMonsterNo() { return _team.getCombatants().Count; }
            /// <summary>
            /// Null when idx is at or past the combatant count.
            /// </summary>
            public MonsterProxy getMonster(int idx)
            {
                var combatants = _team.getCombatants();
                if (idx < combatants.Count) {
                    return new MonsterProxy(combatants[idx]);
                }
                else {
                    return null;
                }
            }
            public MonsterProxy findMonster(string uid) 
            {
                var mob = _team.findMemberByUid(uid);
                if (mob!=null)
                    return new MonsterProxy(mob);
                else
                    return null;
            }
            public MonsterProxy getLeader() 
            {
                var lead = _team.getLeader();
                if (lead != null)
                    return new MonsterProxy(lead);
                else
                    return null;
            }
            public MonsterProxy getBoss() 
            {
                var boss = _team.getBoss();
                if (boss != null)
                    return new MonsterProxy(boss);
                else
                    return null;
            }
            /// <summary>
            /// Walks the leader's equipped skills in order, using each pair's x as the skill-table
            /// id, and returns the first pair whose table entry is flagged as a leader skill. Ids
            /// with no table entry are skipped. Null if there is no leader or nothing qualifies.
            /// Example: equips with ids 10 and 42, where only 42 is a leader skill, return the
            /// second pair.
            /// </summary>
            public Tuple2 getLeaderSkill()
            {
                var lead = _team.getLeader();
                if (lead == null) return null;
                
                var equipSkills = lead.getInfo().getEquipSkills();
                for (int i = 0; i < equipSkills.Count; ++i) {
                    var skill = BalanceManager.getSkillTable().getInfo(equipSkills[i].x);
                    if (skill == null) continue;
                    if (skill.header.isLeaderSkill == false) continue;
                    return equipSkills[i];
                }
                
                return null;
            }
            public MonsterTeamInfo getTeamInfo()
            {
                return _team.getTeamInfo();
            }
            public void setHelper(bool val)
            {
                _team.setHelper(val);
            }
            public int getBattlePower()
            {
                return _team.getBattlePower();
            }
            public float getMana()
            {
                return _team.getMana();
            }
            public float getMaxMana()
            {
                return _team.getMaxMana();
            }
            public void setAutoUseNewType(bool val)
            {
                _team.setAutoUseNewType(val);
            }
            public void clearNewType()
            {
                _team.clearNewType();
            }
        }

        /// <summary>
        /// Thin wrapper over one Monster. Most members forward directly; getShield returns the
        /// Clone result instead of the stored shield.
        /// </summary>
        [Serializable]
        public class MonsterProxy
        {
            private readonly Monster _monster;
            public MonsterProxy(Monster monster) { _monster = monster; }
            public string uid { get { return _monster.getInfo()._id; } }
            public string teamName { get { return _monster.getInfo().teamName; } }
            public MonsterInfo info { get { return _monster.getInfo(); } }
            /// <summary>
            /// Dead or invalid-target monsters never count as strong. Otherwise the team's power
            /// for its main tactics is split across all members to get a per-member average. The
            /// monster must exceed that average, and at most two other combatants of its own team
            /// may have higher power. Example: team power 1000 over 5 members gives 200; a monster
            /// at 250 with two stronger teammates is strong, but with three it is not.
            /// </summary>
            public bool isStrong()
            {
                if (_monster.isDead()||_monster.isInvalidTarget()) return false;

                
                int avgPower = BalanceManager.getBattleParameter().calcTeamBattlePower(_monster.getTeam().getTeamInfo(), _monster.getTeam().getTeamInfo().getMainTactics());
                var myPower = BalanceManager.getBattleParameter().calcMonsterBattlePower(_monster.getInfo());
                // Integer division over all members, while the count further down runs over
                // combatants only.
                var perMobPower = avgPower / _monster.getTeam().getAllMembers().Count;
                int strongeMobCnt = 0;
                // A monster exactly at the average is not strong.
                if (perMobPower>= myPower) return false;

                // Despite the variable name, this is the monster's own team's combatant list; the
                // reference check below skips the monster itself.
                var enemies = _monster.getTeam().getCombatants();
                enemies.ForEach(tar => {
                    if (_monster != tar) {
                        var power = BalanceManager.getBattleParameter().calcMonsterBattlePower(tar.getInfo());

                        if (power > myPower) strongeMobCnt++;
                    }
                });
                if (strongeMobCnt <= 2) return true;
                return false;
            }
            public bool didCombat() { return _monster.didCombat(); }
            public int getCurHp() { return _monster.getCurHp(); }
            public void setCurHp(int hp) { _monster.setCurHp(hp); }
            public int getMaxHp() { return _monster.getMaxHp(); }
            public bool isDead() { return _monster.isDead(); }
            public List<MonsterShield> getShields() { return _monster.getInfo().getShields(); }
            public Vec2 getPosition() { return _monster.getPos(); }
            public bool isBoss() { return _monster.getInfo().isBoss(); }
            public bool isDisappeared() { return _monster.isDisappeared(); }
            public MonsterInfo getMonsterInfo() { return _monster.getInfo(); }
            public void setAdventurer(bool val) { _monster.setAdventurer(val); }
            public int getBattlePower()
            {
                return BalanceManager.getBattleParameter().calcMonsterBattlePower(_monster.getInfo());
            }
            /// <summary>
            /// Null for an index with no shield; otherwise the Clone result cast to MonsterShield.
            /// </summary>
            public MonsterShield getShield(int idx)
            {
                var shield = getMonsterInfo().getShield(idx);
                if (shield == null) return null;
                return shield.Clone() as MonsterShield;
            }
            /// <summary>
            /// 0 when no shield exists at idx, so a missing shield reads the same as one with 0 hp.
            /// </summary>
            public int getShieldHp(int idx)
            {
                var shield = getShield(idx);
                if (shield != null)
                    return shield.hp;
                return 0;
            }
            public bool canUseNewType()
            {
                return _monster.canUseNewType();
            }
            public bool hasEnoughManaToUseNewType()
            {
               return  _monster.hasEnoughManaToUseNewType();
            }
            public void useNewType()
            {
                _monster.getBrain().useNewType();
            }
            public bool isInNewType()
            {
                return _monster.checkState((int)BM_MonsterStateType.NewType);
            }

            internal int getNewTypeSkillLevel()
            {
                return _monster.getNewTypeSkillLevel();
            }

            public SkillManager getSkillManager() { return _monster.getSkillManger(); }
        }

        /// <summary>
        /// Holds nothing but the wrapped BattleWorld. Every call acts on that world directly, so
        /// proxies sharing a world see each other's changes.
        /// </summary>
        [Serializable]
        public class WorldProxy
        {
            private readonly BattleWorld _world;
            public WorldProxy(BattleWorld world) { _world = world; }
            public void setEventCallback(Protocol.Callback cb) { _world.protocol.callback = cb; }
            public void setUpdateCallback(Action<BattleWorld> cb) { _world.update_callback = cb; }
            public void start() { _world.start(); }
            public void resetSeed(int seed) { _world.resetSeed(seed); }
            public int getGridWidth() { return _world.getGridWidth(); }
            public int getGridHeight() { return _world.getGridHeight(); }

            /// <summary>
            /// Pending events are cleared first, so anything left afterwards comes only from this
            /// update. With clearEvents true they are dropped again after the update. Returns
            /// accumTick when update reports true, otherwise -1.
            /// </summary>
            public int updateWorld(int updateCount, bool clearEvents)
            {
                _world.protocol.clearEvents();

                var ret = _world.update(updateCount);
                if (clearEvents) _world.protocol.clearEvents();
                if (ret)
                {
                    return _world.accumTick;
                }
                else
                {
                    return -1;
                }
            }

            /// <summary>
            /// HP recovery with argument 0 runs before restart. The result is true in every case.
            /// </summary>
            public bool continueWorld()
            {
                _world.recoverHp(0);

                _world.restart();

                return true;
            }
            

            public int getWinTeamFlag() { return _world.getWinTeamFlag(); }

            public void flushEvents()
            {
                _world.protocol.flushEvents();
            }


            /// <summary>
            /// JSON that fails to parse becomes null through deserializeFromJson and is still
            /// handed to createNewTeam. A null team from the world gives a null proxy.
            /// </summary>
            public TeamProxy addTeam(int teamFlag, string json)
            {
                var teamInfo = json.deserializeFromJson<MonsterTeamInfo>();
                var ret = _world.createNewTeam(teamFlag, teamInfo);
                if (ret == null) return null;
                return new TeamProxy(ret);
            }

            /// <summary>
            /// Starts from an empty team info with a fixed id, which the stage table fills in by
            /// ref for the given stage, level and wave. A false result returns null before any team
            /// is added to the world.
            /// </summary>
            public TeamProxy addStageMob(int teamFlag, int stageId, int levelIdx, int waveIdx)
            {
                MonsterTeamInfo teamInfo = new MonsterTeamInfo();
                teamInfo._id = "Predefined_WildMobTeam";
                bool result = BalanceManager.getStageTable().createStageMobTeamInfo(stageId, levelIdx, waveIdx,ref teamInfo);
                if (result == false) return null;
                var ret = _world.createNewTeam(teamFlag, teamInfo);
                if (ret == null) return null;
                return new TeamProxy(ret);
            }

            /// <summary>
            /// Configures the raid before the team exists: raid type and total points, then the
            /// timeout counters from the raid table. The cooldown is converted to ticks, the active
            /// cooldown is cleared, and the remaining count starts at the max. Then one shield is
            /// built per table entry. Null if the raid type has no table entry, in which case
            /// nothing on the world changes.
            /// </summary>
            public TeamProxy addRaidMob(int teamFlag, string jsonRaidInfo)
            {
                var raidInfo = jsonRaidInfo.deserializeFromJson<RaidStartInfo>();
                var raidTable = BalanceManager.getStageTable().findRaid(raidInfo.raidType);
                if (raidTable == null) return null;

                _world.Raid.type = raidInfo.raidType;
                _world.Raid.totalPoint = raidInfo.totalPoint;

                _world.remainTimeOutCoolTime = 0;
                _world.timeOutCoolTime = Global.timeToTick(raidTable.timeoutCoolTime);
                _world.curNumTimeOut = raidTable.maxNumTimeOut;
                _world.maxNumTimeOut = raidTable.maxNumTimeOut;
                

                var shields = new List<MonsterShield>();
                // The table supplies damage type and reduction rate; hp comes from shield1 to
                // shield5 by position, so a sixth or later entry keeps its default hp. Example: a
                // three-shield table uses shield1, shield2 and shield3.
                for (int i = 0; i < raidTable.shields.Count; ++i)
                {
                    var ms = new MonsterShield()
                    {
                        weakDmgType = raidTable.shields[i].weakDmgType,
                        dmgDecRate = raidTable.shields[i].dmgDecRate,
                    };

                    if (i == 0) ms.hp = raidInfo.shield1;
                    if (i == 1) ms.hp = raidInfo.shield2;
                    if (i == 2) ms.hp = raidInfo.shield3;
                    if (i == 3) ms.hp = raidInfo.shield4;
                    if (i == 4) ms.hp = raidInfo.shield5;

                    shields.Add(ms);
                }

	            var teamInfo = BalanceManager.getStageTable().createRaidMobTeamInfo(raidInfo.raidType, 99999999, shields);

                var ret = _world.createNewTeam(teamFlag, teamInfo);
                if (ret == null) return null;
                return new TeamProxy(ret);
            }

            /// <summary>
            /// First destroys any team under teamFlag, so a failed creation leaves no team there.
            /// The wave team is built from the survival seed, so setSurvivalRandSeed must run first
            /// for a chosen seed. magicAttr is stored on the survival state only after creation
            /// succeeds.
            /// </summary>
            public TeamProxy addSurvivalMob(int magicAttr, int teamFlag, int waveIdx)
            {
                _world.destroyTeam(teamFlag);
                
                _world.waveIdx = waveIdx;
                var teamInfo = BalanceManager.getStageTable().createSurvivalTeamInfo(_world.survival.randSeed, magicAttr, waveIdx);
                var ret = _world.createNewTeam(teamFlag, teamInfo);
                if (ret == null) return null;
                _world.survival.magicAttrType = magicAttr;
                return new TeamProxy(ret);
            }

            public void setSurvivalRandSeed(int seed)
            {
                _world.survival.randSeed = seed;
			}

            public MonsterProxy findMonster(string uid)
            {
                var mob = _world.findMonster(uid);
                if (mob == null) return null;
                return new MonsterProxy(mob);
            }

            /// <summary>
            /// Return codes: -1 when no timeouts remain or the cooldown is still running, -2 for an
            /// unknown team name, 0 when the team rejects the shift, and 1 on success. On success
            /// every other team prepares for battle again, the update list is rebuilt for the new
            /// line-up, the cooldown restarts and one timeout is spent. Example: 2 remaining with
            /// cooldown 0 returns 1 and leaves 1 remaining with a full cooldown.
            /// </summary>
            public int timeout(string teamName, TeamTacticsInfo teamTactics, int maxNumMonstersInTactics, int minNumMonstersInTactics)
            {
                if (_world.curNumTimeOut <= 0)
                {
                    return -1;
                }

                if (_world.remainTimeOutCoolTime > 0)
                {
                    return -1;
                }

                var team = _world.findTeam(teamName);
                if (team == null)
                {
                    return -2;
                }

                if (!team.shiftMembers(teamTactics, maxNumMonstersInTactics, minNumMonstersInTactics))
                {
                    return 0;
                }

                var teams = _world.getTeams();
                foreach (var t in teams)
                {
                    if (t != team)
                        t.onPrepareBattle(true);
                }

                _world.buildUpdateList();
                _world.remainTimeOutCoolTime = _world.timeOutCoolTime;
                _world.curNumTimeOut--;

                return 1;
            }
            public int getCurNumTimeOut() { return _world.curNumTimeOut; }
            public int getMaxNumTimeOut() { return _world.maxNumTimeOut; }

            /// <summary>
            /// A world with a timeout budget (maxNumTimeOut above 0, which addRaidMob can set) goes
            /// through timeout and its limits. Otherwise the shift has no limit, uses the same
            /// -2/0/1 codes, and leaves the other teams unprepared.
            /// </summary>
            public int shiftMembers(string teamName, TeamTacticsInfo teamTactics, int maxNumMonstersInTactics, int minNumMonstersInTactics)
            {
                if (_world.maxNumTimeOut > 0)
                {
                    return timeout(teamName, teamTactics, maxNumMonstersInTactics, minNumMonstersInTactics);
                }

                var team = _world.findTeam(teamName);
                if (team == null)
                {
                    return -2;
                }

                if (!team.shiftMembers(teamTactics, maxNumMonstersInTactics, minNumMonstersInTactics))
                {
                    return 0;
                }

                _world.buildUpdateList();

                return 1;
            }

            /// <summary>
            /// Unlike the other shift methods, an unknown team returns 0, which reads the same as a
            /// team that shifted nothing. The team's result is passed through unchanged.
            /// </summary>
            public int autoShiftMembers(string teamName, TeamTacticsInfo teamTactics, int maxNumMonstersInTactics, int minNumMonstersInTactics, int remainedShiftNum)
            {
                var team = _world.findTeam(teamName);
                if (team == null)
                {
                    return 0;
                }

                var ret = team.autoShiftMembers(teamTactics, maxNumMonstersInTactics, minNumMonstersInTactics, remainedShiftNum);
                if (ret > 0) // a monster moved in the battle
                    _world.buildUpdateList();

                return ret;
            }

            public int getTeamCount() { return _world.getTeams().Count; }
            /// <summary>
            /// Null when idx is at or past the team count.
            /// </summary>
            public TeamProxy getTeam(int idx) 
            {
                var teams = _world.getTeams();
                if (idx < teams.Count)
                {
                    return new TeamProxy(teams[idx]);
                }
                else
                {
                    return null;
                }
            }
            
            
            public AdventureBattleReport getAdventureBattleReport(int seed, int stageId, int levelIdx, int waveIdx)
            {
                var report = BattleHelper.getAdventureBattleReport(_world, stageId, levelIdx, waveIdx);
                return report;
            }

            /// <summary>
            /// The start info goes through deserializeFromJson, so unparseable JSON reaches
            /// BattleHelper as null.
            /// </summary>
            public RaidBattleReport getRaidBattleReport(string jsonStartInfo)
            {
                var startInfo = jsonStartInfo.deserializeFromJson<RaidStartInfo>();
                var report = BattleHelper.getRaidBattleReport(_world, startInfo);
                return report;
            }

            public ColosseumBattleReport getColosseumBattleReport(int atkGrade, int defGrade, bool rechallenge)
            {
                var report = BattleHelper.getColosseumBattleReport(_world, atkGrade, defGrade, rechallenge);
                return report;
            }
            
            public WorldBossBattleReport getWorldBossBattleReport()
            {
                var report = BattleHelper.getWorldBossBattleReport(_world);
                return report;
            }

            public SurvivalBattleReport getSurvivalBattleReport()
            {
                var report = BattleHelper.getSurvivalBattleReport(_world);
                return report;
            }

            public ExplorerBattleReport getExplorerBattleReport()
            {
                var report = BattleHelper.getExplorerBattleReport(_world);
                return report;
            }

            public void setMoveSpeedMultiplier(float val)
            {
                _world.setMoveSpeedMultiplier(val);
            }

            public int getBattleLimitTick() { return _world.limitTick; }

            public int getSurvivalScore()
            {
                if (_world.getBattleType() != BattleType.Survival) return 0;
                return _world.survival.score;
            }

            /// <summary>
            /// In other modes this returns -1 where getSurvivalScore returns 0, so only the kill
            /// count separates a wrong mode from a zero result.
            /// </summary>
            public int getSurvivalKillCount()
            {
                if (_world.getBattleType() != BattleType.Survival) return -1;
                return _world.survival.killCount;
            }

            /// <summary>
            /// This and the next two raid getters return 0 outside raid battles.
            /// </summary>
            public int getRaidRemainTick()
            {
                if (_world.getBattleType() != BattleType.Raid) return 0;
                return _world.Raid.remainTick;
            }

            public int getRaidDamage()
            {
                if (_world.getBattleType() != BattleType.Raid) return 0;
                return _world.getRaidDamage();
            }

            public int getRaidPoint()
            {
				if (_world.getBattleType() != BattleType.Raid) return 0;
                return _world.getRaidPoint();
			}

            /// <summary>
            /// Works only after the world has started and only for the red team. Coordinates are
            /// clamped into the grid; for example, x = -3 becomes 0 and x = 12 on a 10-wide grid
            /// becomes 9. The monster is added to the update list and marked as a dynamic spawn
            /// with its keep time in ticks. It is then reset and announced through its protocol.
            /// </summary>
            public bool spawnHelper(string jsonMonsterInfo, int x, int y, int keepTime)
            {
                if (!_world.isStarted()) return false;

                var team = _world.getRedTeam();
                if (team == null) return false;

                if (x < 0) x = 0;
                if (x >= _world.getGridWidth()) x = _world.getGridWidth()-1;

                if (y < 0) y = 0;
                if (y >= _world.getGridHeight()) y = _world.getGridHeight()-1;

                var monsterInfo = jsonMonsterInfo.deserializeFromJson<MonsterInfo> ();
                monsterInfo.setTacticsPos (x, y);

                var monster = _world.spawnMember(team, monsterInfo);
                if (monster == null) return false;

                _world.addToUpdateList(monster);

                monster.setDynamicSpawn(true);
                monster.setSpawnKeepTick(Global.timeToTick(keepTime));

                monster.reset();

                monster.getProtocol().onMonsterSpawn(monster);
                return true;
            }

            /// <summary>
            /// Returns the int id from the replay manager, the same kind of id that loadReplay
            /// hands to the manager's load.
            /// </summary>
            public int exportReplayData()
            {
                return Core.Replay.Manager.instance.export(_world);
            }


            
            /// <summary>
            /// Copies the remaining cooldown and the current and max timeout counts out through ref
            /// parameters; the bool is true in every case.
            /// </summary>
            public bool getTimeoutState(ref int coolTime, ref int curNum, ref int maxNum)
            {
                coolTime = _world.remainTimeOutCoolTime;
                curNum = _world.curNumTimeOut;
                maxNum = _world.maxNumTimeOut;
                return true;
            }

            public Snapshot makeSnapshot()
            {
                return _world.makeSnapshot();
            }
        }


        /// <summary>
        /// Builds a new generator for each call, seeded by the caller.
        /// </summary>
        public static MonsterTeamInfo generateTestTeam(int seed, string name)
        {
            var gen = new TeamGenerator(seed);
            var ret = gen.generateTestTeam(name);
            return ret;
        }

        /// <summary>
        /// Gives the generated team's tactics uid 1, appends it to tacticsList and makes it the
        /// main tactics, so mainTacticsUid points at an entry in the list.
        /// </summary>
        public static MonsterTeamInfo createTestMonsterTeamInfo(int seed, string teamName)
        {
            var ret = generateTestTeam(seed, teamName);
            ret.tactics.tacticsUid = 1;
            ret.tacticsList.Add(ret.tactics);
            ret.mainTacticsUid = ret.tactics.tacticsUid;
            return ret;
        }

        /// <summary>
        /// Same tactics wiring as createTestMonsterTeamInfo, but with uid 0.
        /// </summary>
        public static MonsterTeamInfo createMonsterTeamInfoWithAddMonster (int seed ,string teamName, string jsonMobInfo, string jsonTeamInfo)
        {
            TeamGenerator gen = new TeamGenerator (seed);
            var ret = gen.generateTeamWithAddMonster (teamName, jsonMobInfo, jsonTeamInfo);
            ret.tactics.tacticsUid = 0;
            ret.tacticsList.Add (ret.tactics);
            ret.mainTacticsUid = ret.tactics.tacticsUid;
            return ret;
        }
        /// <summary>
        /// Every call seeds the generator with -1, so the caller has no way to pass a seed.
        /// </summary>
        public static MonsterTeamInfo generateInitialTeam(int type){
            TeamGenerator gen = new TeamGenerator (-1);
            var ret = gen.generateInitialTeam(type);
            return ret;
        }

        /// <summary>
        /// BattleHelper gets a clone of teamInfo, not the caller's object. The last two flags are
        /// fixed at false and true.
        /// </summary>
        public static Reward.RewardInfo getAdventureBattleReward(int randSeed, int stageId, int levelIdx, int avgRank, MonsterTeamInfo teamInfo, Reward.ScoreInfo scoreInfo, Reward.BonusInfo bonusInfo)
        {
            var _teamInfo = teamInfo.Clone() as MonsterTeamInfo;
            return BattleHelper.getAdventureBattleReward(randSeed, stageId, levelIdx, avgRank, _teamInfo, scoreInfo, bonusInfo, false, true);
        }

        public static Reward.RewardInfo getExplorerBattleReward(int randSeed, int stageId, MonsterTeamInfo teamInfo)
        {
            var _teamInfo = teamInfo.Clone() as MonsterTeamInfo;
            return BattleHelper.getExplorerBattleReward(randSeed, stageId, _teamInfo);
        }

        
        /// <summary>
        /// generateMonster takes race, grade, role, level and strengthen level. This passes -1 for
        /// grade, level and strengthen level; generatorMonsterEx fills those and passes -1 for role
        /// instead.
        /// </summary>
        public static MonsterInfo generateMonster(int seed, int raceType, int roleType)
        {
            var gen = new MonsterGenerator(seed);
            var ret = gen.generateMonster(raceType, -1, roleType, -1, -1);
            return ret;
        }
        public static MonsterInfo generatorMonsterEx(int seed, int raceType,int level,int strengthenLevel = 0,int newGrade = -1)
        {
            var gen = new MonsterGenerator(seed);
            var ret = gen.generateMonster(raceType, newGrade, -1, level, strengthenLevel);
            return ret;
        }

        /// <summary>
        /// Rolls with the shared clock-seeded generator, so consecutive calls advance one sequence.
        /// </summary>
        public static MonsterInfo testGotcha(MonsterRouletteInfo rouletteInfo)
        {
            return _testGotchaGen.gotchaMonster(rouletteInfo, 0);
        }

        /// <summary>
        /// Picks the roulette table by gotchaType: 5 gives the free honor table, 6 the free crystal
        /// table, 0 the honor point range table, and any other value the crystal range table. A
        /// null roll returns null; otherwise the monster gets a fresh uid from Uid.gen.
        /// </summary>
        public static MonsterInfo testGotchaMonster(int gotchaType)
        {
            MonsterInfo tempMonsterInfo;

            if (gotchaType == 5)
            {
                tempMonsterInfo = _testGotchaGen.gotchaMonster (BalanceManager.getMonsterParameter ().freeHonorRouletteInfo, 0);
                if (tempMonsterInfo == null)
                    return null;
            }
            else if (gotchaType == 6)
            {
                tempMonsterInfo = _testGotchaGen.gotchaMonster (BalanceManager.getMonsterParameter ().freeCrystalRouletteInfo, 0);
                if (tempMonsterInfo == null)
                    return null;
            }
            else if (gotchaType == 0)
            {
                tempMonsterInfo = _testGotchaGen.gotchaMonster (BalanceManager.getMonsterParameter ().honorPointRangeRouletteInfo, 0);
                if (tempMonsterInfo == null)
                    return null;
            }
            else
            {
                tempMonsterInfo = _testGotchaGen.gotchaMonster (BalanceManager.getMonsterParameter ().crystalRangeRouletteInfo, 0);
                if (tempMonsterInfo == null)
                    return null;
            }

            tempMonsterInfo._id = Uid.gen ().ToString ();

            return tempMonsterInfo;
        }

        /// <summary>
        /// Builds and starts a throwaway world, with myTeamInfo on blue and enemyTeamInfo on red,
        /// and returns null if creating the world or either team fails. For each of my members it
        /// scans every enemy member in order and keeps the one the attack-priority rule prefers
        /// over the current choice. The result maps my monster's uid to the chosen enemy's uid, and
        /// members with no choice are left out. The world is never updated, so positions are those
        /// right after start.
        /// </summary>
        public static Dictionary<string, string> getTargetingInfo(
            int battleType, int seed, int cellSize, int gridWidth, int gridHeight, MonsterTeamInfo myTeamInfo, MonsterTeamInfo enemyTeamInfo)
        {
            var world = new BattleWorld(++_idSeed);

            if (!world.create((Core.BattleType) battleType, seed, cellSize, gridWidth, gridHeight)) return null;

            var myTeam = world.createNewTeam((int) Core.TeamFlag.blue, myTeamInfo);
            if (myTeam == null) return null;

            var enemyTeam = world.createNewTeam((int) Core.TeamFlag.red, enemyTeamInfo);
            if (enemyTeam == null) return null;

            world.start();

            var ret = new Dictionary<string, string>();
            for (int i = 0; i < myTeam.getAllMembers().Count; ++i)
            {
                var myMonster = myTeam.getAllMembers()[i];

                int highTargetPriorityStep = -1;
                // Running best choice, starting with priority step -1 and this initial distance
                // bound; each accepted enemy replaces the step, the distance and the chosen
                // monster together.
                int minTargetingDist = 999999999;
                Monster chosenOne = null;
                for (int j = 0; j < enemyTeam.getAllMembers().Count; ++j)
                {
                    var enemyMonster = enemyTeam.getAllMembers()[j];
                    var targetingDistance = myMonster.getPos().getDist(enemyMonster.getPos());
                    var enemyBattleType = enemyMonster.getInfo().getBattleType();

                    var result = BalanceManager.getBattleParameter().shouldChangeTargetByAttackPriority(enemyBattleType, targetingDistance, highTargetPriorityStep, minTargetingDist, myMonster.getInfo().getTacticsAttackPriorityStep());
                    if (result)
                    {
                        // The distance is cast to int when stored, so later comparisons measure
                        // against the whole-number part.
                        minTargetingDist = (int) targetingDistance;
                        highTargetPriorityStep = enemyBattleType;
                        chosenOne = enemyMonster;
                    }
                }

                if (chosenOne != null)
                    ret.Add(myMonster.getUid(), chosenOne.getUid());
            }

            return ret;
        }
    }
}
