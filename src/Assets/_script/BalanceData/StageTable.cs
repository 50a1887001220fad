/*
 * Holds stage, raid, world boss, colosseum, preset team, explorer and survival balance data in
 * keyed maps, and turns it into monster teams and rank rewards. The add methods fill the maps and
 * the find methods read them, so data must be added before any create call can find it. Team
 * builders pass their spawn units to createAndAddMobInfo, each with a fresh Uid string. Reward
 * lookups share one scan over (x, y) ranges, and survival waves are rebuilt deterministically from
 * a seed through MersenneTwister.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    public class StageTable : BalanceData
    {
        /// <summary>
        /// Every map and common-info object is created here, so lookups on a fresh table return
        /// null instead of throwing. survivalInfo is later replaced wholesale by
        /// addSurvivalSetting.
        /// </summary>
        public StageTable ()
        {
            stageMap = new Dictionary<int, StageInfo>();
            raidMap = new Dictionary<int, RaidInfo>();
            worldBossMap = new Dictionary<int, WorldBossInfo>();
            colosseumMap = new Dictionary<int, ColosseumInfo>();
            presetTeamMap = new Dictionary<string, PresetTeamInfo>();
            explorerPresetMap = new Dictionary<int, ExplorerAIPreset>();
            raidCommonInfo = new RaidCommonnInfo();
            worldBossCommonInfo = new WorldBossCommonInfo();
            colosseumCommonInfo = new ColosseumCommonInfo();
            survivalInfo = new SurvivalInfo();
        }
        
        /// <summary>
        /// A duplicate id is refused with false, and the preset already stored stays.
        /// </summary>
        public bool   addExplorerAIPreset (int id, ExplorerAIPreset preset)
        {
            if (null != findExplorerAIPreset (id))
            {
                return false;
            }
            explorerPresetMap.Add (id, preset);
            return true;
        }
        
        public ExplorerAIPreset findExplorerAIPreset (int id)
        {
            return explorerPresetMap.Get (id, null);
        }

        /// <summary>
        /// Returns null for an unknown preset id. Otherwise it calls createAndAddMobInfo once per
        /// spawn unit with a new Uid string, 0 and null for the hp and shield arguments, and true
        /// as the last flag. These are the same arguments the stage and survival builders pass.
        /// </summary>
        public MonsterTeamInfo createExplorerMobTeamInfo (int explorerPresetId)
        {
            ExplorerAIPreset preset = findExplorerAIPreset (explorerPresetId);
            if (null == preset)
            {
                return null;
            }

            MonsterTeamInfo teamInfo = new MonsterTeamInfo ();
            for (int i = 0; i < preset.spawnUnits.Count; ++i)
            {
                preset.spawnUnits [i].createAndAddMobInfo (teamInfo, Uid.gen().ToString(), 0, null, true);
            }
            return teamInfo;
        }


        /// <summary>
        /// Keys by stage.stageId, so stage must be non-null. A second stage with the same id is
        /// refused with false.
        /// </summary>
        public bool   addStage (StageInfo stage)
        {
            if (null != findStage (stage.stageId))
            {
                return false;
            }
            stageMap.Add (stage.stageId, stage);
            return true;
        }

        public StageInfo findStage (int stageId)
        {
            if (stageMap.ContainsKey (stageId))
            {
                return stageMap [stageId];
            }
            return null;
        }

        /// <summary>
        /// Null when the stage is unknown or levelIdx is not below levels.Count.
        /// </summary>
        public LevelInfo findLevel (int stageId, int levelIdx)
        {
            StageInfo stageInfo = findStage (stageId);
            if (null == stageInfo)
            {
                return null;
            }
            if (levelIdx >= stageInfo.levels.Count)
            {
                return null;
            }
            return stageInfo.levels [levelIdx];
        }

        /// <summary>
        /// Chains through findLevel, so null here means the stage, the level or the wave was not
        /// found.
        /// </summary>
        public WaveInfo findWave (int stageId, int levelIdx, int waveIdx)
        {
            LevelInfo levelInfo = findLevel (stageId, levelIdx);
            if (null == levelInfo)
            {
                return null;
            }
            if (waveIdx >= levelInfo.waves.Count)
            {
                return null;
            }
            return levelInfo.waves [waveIdx];
        }

        /// <summary>
        /// Works on the caller's teamInfo rather than a new one, so teamInfo must be non-null. On
        /// false it is left untouched.
        /// </summary>
        public bool   createStageMobTeamInfo (int stageId, int levelIdx, int waveIdx, ref MonsterTeamInfo teamInfo)
        {
            WaveInfo waveInfo = findWave (stageId, levelIdx, waveIdx);
            if (null == waveInfo)
            {
                return false;
            }

            for (int i = 0; i < waveInfo.spawnUnits.Count; ++i)
            {
                waveInfo.spawnUnits [i].createAndAddMobInfo (teamInfo, Uid.gen().ToString(), 0, null, true);
            }
            return true;
        }

        /// <summary>
        /// Builds every wave of the level on its own team, recalculates it and rates it with
        /// calcTeamBattlePower, then returns the highest rating. outCombatantNum is the
        /// tactics.personal count of that strongest wave. Example: waves rated 120, 300 and 300
        /// return 300 with the second wave's count, because only a strictly higher rating replaces
        /// the best. An unknown level, or a level with no waves, returns 0 with outCombatantNum 0.
        /// </summary>
        public int    getBattlePower(int stageId, int levelIdx, out int outCombatantNum)
        {
            outCombatantNum = 0;
            LevelInfo levelInfo = findLevel(stageId, levelIdx);
            if (null == levelInfo)
            {
                return 0;
            }

            int masBattlePower = 0;


            for (int i = 0; i < levelInfo.waves.Count; ++i)
            {
                MonsterTeamInfo teamInfo = new MonsterTeamInfo();
                // Set before the mobs are added. The raid, world boss and survival builders use
                // the same fixed id.
                teamInfo._id = "Predefined_WildMobTeam";
                bool result = createStageMobTeamInfo(stageId, levelIdx, i, ref teamInfo);

                if(result == true)
                {
                    teamInfo.applyAndCalcAll(false, true, true);
                    int battlePower = BalanceManager.getBattleParameter().calcTeamBattlePower(teamInfo, teamInfo.tactics);
                    if(battlePower > masBattlePower)
                    {
                        masBattlePower = battlePower;
                        outCombatantNum = teamInfo.tactics.personal.Count;
                    }
                }
            }

            return masBattlePower;

        }





        //------------- 레이드 --------------

        public void addRaid (int raidType, RaidInfo raid)
        {
            // Dictionary.Add throws ArgumentException for a raidType already present. addWorldBoss
            // and addColosseum skip duplicates instead.
            raidMap.Add (raidType, raid);
        }

        public RaidInfo findRaid (int raidType)
        {
            if (raidMap.ContainsKey (raidType))
            {
                return raidMap [raidType];
            }
            return null;
        }

        /// <summary>
        /// Builds a team holding only the raid's bossInfo, passing the caller's bossHp and
        /// bossShields through with false as the last flag. The team is created before the lookup,
        /// yet null is still returned for an unknown raidType.
        /// </summary>
        public MonsterTeamInfo createRaidMobTeamInfo (int raidType, int bossHp, List<MonsterShield> bossShields)
        {
            MonsterTeamInfo teamInfo = new MonsterTeamInfo ();
            teamInfo._id = "Predefined_WildMobTeam";

            RaidInfo raidInfo = findRaid (raidType);
            if (null == raidInfo)
            {
                return null;
            }

            raidInfo.bossInfo.createAndAddMobInfo (teamInfo, Uid.gen().ToString(), bossHp, bossShields, false);
            return teamInfo;
        }




        //------------- 월드보스 --------------
        
        public void addWorldBoss (int bossType, WorldBossInfo info)
        {
            // A duplicate bossType is ignored silently, so the first registered info stays.
            if (worldBossMap.ContainsKey(bossType))
            {
                return;
            }
            worldBossMap.Add (bossType, info);
        }

        public WorldBossInfo findWorldBoss (int bossType)
        {
            if (worldBossMap.ContainsKey(bossType))
            {
                return worldBossMap[bossType];
            }
            return null;
        }

        /// <summary>
        /// Walks worldBossCommonInfo.bossTypeOrder as a ring. -1 gives the first entry, a listed
        /// type gives the entry after its first occurrence, and the last entry wraps to the first.
        /// Example with order [3, 7, 9]: -1 gives 3, 7 gives 9, 9 gives 3, and an unlisted 5 gives
        /// -1. bossTypeOrder must be non-empty for the -1 case, because index 0 is read unchecked.
        /// </summary>
        public int getNextWorldBossType(int bossType)
        {
            if (-1 == bossType)
            {
                return worldBossCommonInfo.bossTypeOrder [0];
            }

            for (int i = 0; i < worldBossCommonInfo.bossTypeOrder.Count; ++i)
            {
                if (bossType == worldBossCommonInfo.bossTypeOrder [i])
                {
                    int nextIdx = i + 1;
                    if (nextIdx >= worldBossCommonInfo.bossTypeOrder.Count)
                    {
                        return worldBossCommonInfo.bossTypeOrder [0];
                    }
                    else
                    {
                        return worldBossCommonInfo.bossTypeOrder [nextIdx];
                    }

                }
            }

            return -1;
        }

        /// <summary>
        /// Null for an unknown type. Otherwise createAndAddMobInfo runs once per spawn unit with
        /// false as the last flag.
        /// </summary>
        public MonsterTeamInfo createWorldBossTeamInfo (int bossType)
        {
            WorldBossInfo bossInfo = findWorldBoss (bossType);
            if (null == bossInfo)
            {
                return null;
            }

            MonsterTeamInfo teamInfo = new MonsterTeamInfo ();
            teamInfo._id = "Predefined_WildMobTeam";
            for (int i = 0; i < bossInfo.spawnUnits.Count; ++i)
            {
                bossInfo.spawnUnits [i].createAndAddMobInfo (teamInfo, Uid.gen().ToString(), 0, null, false);
            }
            return teamInfo;
        }

        /// <summary>
        /// rankPercent is rankNo / totalCount * 100, truncated, so rank 3 of 40 gives 7. Each
        /// rewardRankRange entry is checked in order. When its y equals the Percentage value of
        /// RewardRankType, the percentage is compared; otherwise the raw rank is. The first entry
        /// whose x is at least that value selects rewards at the same index.
        /// </summary>
        public Reward.RewardInfo createWorldBossRewardInfo (int bossType, int randSeed, int rankNo, int totalCount)
        {
            WorldBossInfo bossInfo = findWorldBoss (bossType);
            if (null == bossInfo)
            {
                return null;
            }

            if (0 == bossInfo.rewards.Count)
            {
                return null;
            }

            // Example: with ranges [(1, other), (10, other), (30, Percentage)], rank 50 of 200
            // fails both raw checks. Its 25 percent is at most 30, so rewards[2] is used.
            int rankPercent = (int)((float)rankNo/(float)totalCount * 100);

            bool    isRewardExsist = false;
            RewardPresetInfo rewardPreset = new RewardPresetInfo ();
            for (int i = 0; i < bossInfo.rewardRankRange.Count; ++i)
            {
                int minRangeValue = bossInfo.rewardRankRange [i].x;
                int maxRangeValue = bossInfo.rewardRankRange [i].y;

                int checkTargetValue = rankNo;
                if ((int)WorldBossCommonInfo.RewardRankType.Percentage == maxRangeValue)
                {
                    checkTargetValue = rankPercent;
                }

                if (checkTargetValue <= minRangeValue)
                {
                    // If the matching range has no reward at its index, the result is null and
                    // later ranges are not tried. The colosseum, survival and raid versions keep
                    // scanning instead.
                    if (i >= bossInfo.rewards.Count)
                    {
                        return null;
                    }
                    else
                    {
                        isRewardExsist = true;
                        rewardPreset = bossInfo.rewards [i];
                        break;
                    }

                }
            }

            if (isRewardExsist)
            {
                // randSeed is forwarded unchanged alongside the chosen preset.
                return Reward.createRewardInfo (randSeed, -1, -1, -1, null, null, null, rewardPreset, true);
            }
            
            return null;
        }




        //------------- 콜로세움 --------------
        
        public void addColosseum (int colType, ColosseumInfo info)
        {
            // A duplicate colType is ignored, and the first info stays.
            if (colosseumMap.ContainsKey(colType))
            {
                return;
            }
            colosseumMap.Add (colType, info);
        }

        public ColosseumInfo findColosseum (int colType)
        {
            if (colosseumMap.ContainsKey(colType))
            {
                return colosseumMap[colType];
            }
            return null;
        }
        
        /// <summary>
        /// Only the winning side's score is adjusted. The attacker gets atkWinPoint or
        /// atkLosePoint. The defender gets defWinPoint when the attacker lost and defLosePoint
        /// otherwise. The winner loses its per-death points for each of its own deaths. When its
        /// grade is lower than the loser's, it also gains the bonus indexed by the loser's grade.
        /// Example: attacker wins with 2 deaths, atkWinPoint 30, atkDecPointPerDeath 5, grades 1
        /// against 3, giving 30 - 10 + atkIncPointForGrades[3]; the defender keeps defLosePoint.
        /// </summary>
        public void calcColosseumScore (int colType, bool isAtkWin, 
                                        int atkGrade, int atkDeath, 
                                        int defGrade, int defDeath,
                                        out int atkScore, out int defScore)
        {
            int basePointAtk = isAtkWin ? colosseumCommonInfo.atkWinPoint : colosseumCommonInfo.atkLosePoint;
            int basePointDef = !isAtkWin ? colosseumCommonInfo.defWinPoint : colosseumCommonInfo.defLosePoint;

            atkScore = basePointAtk;
            if(isAtkWin)
            {
                atkScore -= (atkDeath * colosseumCommonInfo.atkDecPointPerDeath);
                if(atkGrade < defGrade)
                {
                    // The loser's grade must be a valid index into the bonus list, or the list
                    // indexer throws; the same holds for defIncPointForGrades below.
                    atkScore += colosseumCommonInfo.atkIncPointForGrades[defGrade];
                }
            }

            defScore = basePointDef;
            if(!isAtkWin)
            {
                defScore -= (defDeath * colosseumCommonInfo.defDecPointPerDeath);
                if(defGrade < atkGrade)
                {
                    defScore += colosseumCommonInfo.defIncPointForGrades[atkGrade];
                }
            }
        }

        /// <summary>
        /// Returns the index of the first gradeTable threshold the score does not exceed, or
        /// gradeTable.Count when it exceeds them all. Example with [100, 300, 600]: 50 gives 0, 300
        /// gives 1, 301 gives 2 and 700 gives 3.
        /// </summary>
        public int  getColosseumGrade(int score)
        {
            for(int i = 0; i < colosseumCommonInfo.gradeTable.Count; ++i)
            {
                if(score <= colosseumCommonInfo.gradeTable[i])
                {
                    return i;
                }
            }
            return colosseumCommonInfo.gradeTable.Count;
        }
        
        /// <summary>
        /// Same range scan as createWorldBossRewardInfo, run over rankRewardRange and using the
        /// world boss Percentage marker. It returns the rankRewards entry at the matching index. A
        /// matching range with no reward at its index is passed over, and the scan continues to
        /// later ranges.
        /// </summary>
        public ColosseumRewardInfo createColosseumRankRewardInfo (int colType, int randSeed, int rankNo, int totalCount)
        {
            // Treating 0 as 1 keeps the percentage division finite, so rank 0 of 0 becomes 0
            // percent.
            if (0 == totalCount)
            {
                totalCount = 1;
            }

            ColosseumInfo colosseumInfo = findColosseum (colType);
            if (null == colosseumInfo)
            {
                return null;
            }

            if (0 == colosseumInfo.rankRewards.Count)
            {
                return null;
            }

            int rankPercent = (int)((float)rankNo/(float)totalCount * 100);

            ColosseumRewardInfo rewardInfo = null;
            for (int i = 0; i < colosseumInfo.rankRewardRange.Count; ++i)
            {
                int minRangeValue = colosseumInfo.rankRewardRange [i].x;
                int maxRangeValue = colosseumInfo.rankRewardRange [i].y;

                int checkTargetValue = rankNo;
                if ((int)WorldBossCommonInfo.RewardRankType.Percentage == maxRangeValue)
                {
                    checkTargetValue = rankPercent;
                }

                if (checkTargetValue <= minRangeValue)
                {
                    if (i < colosseumInfo.rankRewards.Count)
                    {
                        rewardInfo = colosseumInfo.rankRewards [i];
                        break;
                    }

                }
            }
            return rewardInfo;
        }
        

        /// <summary>
        /// grade indexes gradeRewards directly, so it must lie between 0 and Count - 1. A grade
        /// from getColosseumGrade can equal gradeTable.Count, which needs gradeRewards to hold
        /// gradeTable.Count + 1 entries.
        /// </summary>
        public ColosseumRewardInfo createColosseumGradeRewardInfo (int colType, int randSeed, int grade)
        {
            ColosseumInfo colosseumInfo = findColosseum (colType);
            if (null == colosseumInfo)
            {
                return null;
            }

            if (0 == colosseumInfo.gradeRewards.Count)
            {
                return null;
            }
            
            return colosseumInfo.gradeRewards[grade];
        }
        



        //------------- 서바이벌 --------------

        public static class SurvivalUtil
        {
            /// <summary>
            /// These line values double as the x of each tactics slot. findPosition matches slots
            /// by comparing x against one of them.
            /// </summary>
            public const int FrontLine = 5;
            public const int MidLine = 3;
            public const int BackLine = 1;
            
            // 포메이션
            public enum TacticsType
            {
                /// <summary>
                /// Each name gives the slot count per line, front to back, as built by getTactics;
                /// for example, T123 has 1 front, 2 mid and 3 back slots. Max is the number of
                /// formations and serves as the modulus when one is drawn.
                /// </summary>
                T123,
                T231,
                T312,
                Max,
            };

            //-----------------------------------------------------
            //  Get Tactics
            //-----------------------------------------------------
            
            public static List<Vec2> getTactics(TacticsType type)
            {
                // A fresh six-slot list is built on every call, because findPosition removes slots
                // as units take them. x is the line constant and y is copied into tacticsPosY.
                // Max, or any other value, yields an empty list.
                List<Vec2>	vs = new List<Vec2>();
                
                switch (type)
                {
                case TacticsType.T123:
                    vs.Add(new Vec2(FrontLine,	(float)3.0));
                    vs.Add(new Vec2(MidLine,	(float)2.0));
                    vs.Add(new Vec2(MidLine,	(float)4.0));
                    vs.Add(new Vec2(BackLine,	(float)1.0));
                    vs.Add(new Vec2(BackLine,	(float)3.0));
                    vs.Add(new Vec2(BackLine,	(float)5.0));
                    break;

                case TacticsType.T231:
                    vs.Add(new Vec2(FrontLine,	(float)2.0));
                    vs.Add(new Vec2(FrontLine,	(float)4.0));
                    vs.Add(new Vec2(MidLine,    (float)1.0));
                    vs.Add(new Vec2(MidLine,	(float)3.0));
                    vs.Add(new Vec2(MidLine,	(float)5.0));
                    vs.Add(new Vec2(BackLine,	(float)3.0));
                    break;
                case TacticsType.T312:
                    vs.Add(new Vec2(FrontLine,	(float)1.0));
                    vs.Add(new Vec2(FrontLine,	(float)3.0));
                    vs.Add(new Vec2(FrontLine,	(float)5.0));
                    vs.Add(new Vec2(MidLine,	(float)3.0));
                    vs.Add(new Vec2(BackLine,	(float)1.0));
                    vs.Add(new Vec2(BackLine,	(float)5.0));
                    break;
                }

                return vs;
            }
            
            /// <summary>
            /// Draws one of six attribute types with random.Next() modulo 6. This list matches the
            /// ring cycled by getNextSurvivalMagicAttrType.
            /// </summary>
            public static void selectMagicAttrs(MersenneTwister random, out int magicAttrType)
            {
                var cand = new List<int>();
                cand.Add((int)MagicAttrType.Normal);
                cand.Add((int)MagicAttrType.FireL1);
                cand.Add((int)MagicAttrType.WaterL1);
                cand.Add((int)MagicAttrType.LightL2);
                cand.Add((int)MagicAttrType.Fire);
                cand.Add((int)MagicAttrType.Water);

                int selectedIdx = random.Next() % cand.Count;
                magicAttrType = cand[selectedIdx];
            }

            public enum UnitType
            {
                Main = 0,
                Sub = 1,
                None,
            }

            /// <summary>
            /// Maps a MonsterBattleType value to Main or Sub. Any value not listed, including
            /// out-of-range ones, gives None.
            /// </summary>
            public static UnitType GetUnitType(int battleType)
            {
                var battleTyep  = (MonsterBattleType) battleType;
                switch (battleTyep)
                {
                    case MonsterBattleType.Dealer_Magic:
                    case MonsterBattleType.Supporter_Physical_Melee:
                    case MonsterBattleType.Supporter_Physical_Range:
                    case MonsterBattleType.Supporter_Magic:
                        return UnitType.Sub;
                    case MonsterBattleType.Tanker_Physical:
                    case MonsterBattleType.Tanker_Magic:
                    case MonsterBattleType.Dealer_Physical_Melee:
                    case MonsterBattleType.Dealer_Physical_Range:
                        return UnitType.Main;
                    default:
                        return UnitType.None;
                }
            }
            
            /// <summary>
            /// Collects every battle type below Max that GetUnitType classes as Sub, then picks one
            /// with a single draw, which advances random by one step. At least one Sub type must
            /// exist, or the modulo divides by zero.
            /// </summary>
            public static int selectSubUnitBattleType(MersenneTwister random)
            {
                var mobRaceArray = new List<int>();
                for (int i = 0; i < (int)MonsterBattleType.Max; i++)
                {
                    if ((int)GetUnitType(i) == (int)UnitType.Sub)
                    {
                        mobRaceArray.Add(i);
                    }
                }
                
                int selectedIdx = random.Next() % mobRaceArray.Count;
                return mobRaceArray[selectedIdx];
            }

            /// <summary>
            /// Takes the first slot on the requested line and removes it from tactics, so the
            /// caller's list shrinks and no slot is handed out twice. When that line has no slots
            /// left, it returns false and leaves pos unchanged.
            /// </summary>
            public static bool findPosition(List<Vec2> tactics, int lineType, ref Vec2 pos)
            {
                for (int i = 0; i < tactics.Count; i++)
                {
                    if (tactics[i].x == lineType)
                    {
                        pos = tactics[i];
                        tactics.RemoveAt(i);
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Sub units try back, then mid, then front; main units try front, then mid, then back.
            /// Example: with T123 and three mains, the first takes the front slot and the next two
            /// take the mid slots. Once all six slots are gone, newUnit keeps its tacticsPos values
            /// unchanged.
            /// </summary>
            public static void setPosition(List<Vec2> tactics, UnitType roleType,
                ref SpawnUnitInfo newUnit)
            {
                var posArray= new List<int>();
                if (roleType == UnitType.Sub)
                {
                    posArray.Add(BackLine);
                    posArray.Add(MidLine);
                    posArray.Add(FrontLine);
                }
                else
                {
                    posArray.Add(FrontLine);
                    posArray.Add(MidLine);
                    posArray.Add(BackLine);
                }

                for (int posIdx = 0; posIdx < posArray.Count; posIdx++)
                {
                    var pos = Vec2.Zero;
                    if (findPosition(tactics, posArray[posIdx], ref pos))
                    {
                        newUnit.tacticsPosX = (int)pos.x;
                        newUnit.tacticsPosY = (int)pos.y;
                        return;
                    }
                }
            }

            /// <summary>
            /// Spends one draw choosing the wave's single sub battle type, then scans raceInfoMap.
            /// Races that are not collectable, or that share no bit with magicAttrType, are
            /// skipped. Each remaining race key is appended to mainUnit when its battleType is in
            /// mainUnitBattleTypes, and to subUnit when it equals the chosen sub type; a race can
            /// land in both. The lists follow raceInfoMap's enumeration order, which later index
            /// draws depend on.
            /// </summary>
            public static void buildSpawnCandidateList(int randSeed,
                List<int> mainUnitBattleTypes, int magicAttrType,
                int waveIdx, ref List<int> mainUnit,
                ref List<int> subUnit)
            {
                // createSurvivalTeamInfo seeds its own generator with this same value, so both
                // start from the same sequence.
                MersenneTwister random = new MersenneTwister(randSeed + waveIdx);
                int subUnitBattleTypes = selectSubUnitBattleType (random);
                var monsterInfoList = BalanceManager.getMonsterParameter().raceInfoMap;

                foreach (var entity in monsterInfoList)
                {
                    var key = entity.Key;
                    var val = entity.Value;

                    int currentBattleType = val.battleType;
                    if (false == val.collectable)
                    {
                        continue;
                    }

                    // Bitwise test: any shared bit is enough to keep the race.
                    if ((val.magicAttrType & magicAttrType) == 0)
                    {   // 속성이 맞지 않음.
                        continue;
                    }
                    
                    for (int battleTypeIdx = 0;
                         battleTypeIdx < mainUnitBattleTypes.Count;
                         ++battleTypeIdx)
                    {
                        if (mainUnitBattleTypes[battleTypeIdx] == currentBattleType)
                        {
                            mainUnit.Add(key);
                            break;
                        }
                    }

                    if (subUnitBattleTypes == currentBattleType)
                    {
                        subUnit.Add(key);
                    }
                }
            }
            
        }
        

        /// <summary>
        /// Replaces the whole survival configuration, so the last call wins.
        /// </summary>
        public void addSurvivalSetting (SurvivalInfo info)
        {
            survivalInfo = info;
        }
        
        /// <summary>
        /// Cycles a fixed ring of six attribute types. A listed prevType gives the next one, the
        /// last entry wraps to Normal, and an unlisted prevType such as -1 starts at Normal.
        /// </summary>
        public int getNextSurvivalMagicAttrType(int prevType)
        {
            List<int> survivalMagicAttrs = new List<int>();
            survivalMagicAttrs.Add((int)MagicAttrType.Normal);
            survivalMagicAttrs.Add((int)MagicAttrType.FireL1);
            survivalMagicAttrs.Add((int)MagicAttrType.WaterL1);
            survivalMagicAttrs.Add((int)MagicAttrType.LightL2);
            survivalMagicAttrs.Add((int)MagicAttrType.Fire);
            survivalMagicAttrs.Add((int)MagicAttrType.Water);

            int idx = -1;
            for (int i = 0; i < survivalMagicAttrs.Count; ++i)
            {
                if (survivalMagicAttrs [i] == prevType)
                {
                    idx = i;
                    break;
                }
            }

            if (-1 == idx)
            {
                idx = 0;
            }
            else
            {
                idx++;
            }

            if (idx >= survivalMagicAttrs.Count)
            {
                idx = 0;
            }
            else if (idx < 0)
            {
                idx = 0;
            }

            return survivalMagicAttrs [idx];
        }
        
        /// <summary>
        /// Builds a whole survival wave from randSeed, magicAttr and waveIdx. The same inputs and
        /// table data give the same units, with only the Uids differing. Returns null when waveIdx
        /// is past the configured waves.
        /// </summary>
        public MonsterTeamInfo createSurvivalTeamInfo(int randSeed, int magicAttr, int waveIdx)
        {
            MonsterTeamInfo teamInfo = new MonsterTeamInfo ();
            teamInfo._id = "Predefined_WildMobTeam";

            if (waveIdx >= survivalInfo.waves.Count)
            {
                return null;
            }

            var waveInfo = survivalInfo.waves[waveIdx];
            var mainUnitBattleTypes = new List<int>();
            var subUnitBattleTypes = new List<int>();

            
            SurvivalUtil.buildSpawnCandidateList(randSeed, 
                waveInfo.mainUnitBattleTypes, magicAttr, waveIdx,
                ref mainUnitBattleTypes, ref subUnitBattleTypes);


            var generateList = new List<SpawnUnitInfo>();

            // The sub count is initialSpawnCount times subRoleRatio percent, rounded half up by
            // adding 0.5 before truncating. Example: 6 units at 30 percent gives 1.8 + 0.5 = 2.3,
            // so 2 sub and 4 main units.
            var subRatio = survivalInfo.initialSpawnCount * (survivalInfo.subRoleRatio / 100.0f) + 0.5f;
            var subRoleNum = (int)subRatio;

            var mainRoleNum = (int)survivalInfo.initialSpawnCount - subRoleNum;
            var remainder = (int)survivalInfo.initialSpawnCount - (mainRoleNum + subRoleNum);
            if (remainder > 0)
            {
                mainRoleNum += remainder;
            }
            else if(remainder < 0)
            {
                mainRoleNum -= remainder;
            }

            var waveRandom = new MersenneTwister(randSeed + waveIdx);
            const int tacticsTypeMax = (int)SurvivalUtil.TacticsType.Max;
            // The first draw picks the formation. Each spawned unit then takes three more draws,
            // for its candidate index, level and grade in that order, so reordering these calls
            // changes every later unit.
            var tacticsType = (SurvivalUtil.TacticsType)(waveRandom.Next() % tacticsTypeMax);
            var tactics = SurvivalUtil.getTactics(tacticsType);
            // Subs are placed before mains so they claim back-line slots first. A role whose
            // candidate list is empty spawns nothing, and the other role does not fill its share.
            if (subUnitBattleTypes.Count > 0)
            {
                for (int spawnIdx = 0; spawnIdx < subRoleNum; spawnIdx++)
                {
                    int spwanBattleTypeIdx = waveRandom.Next()%subUnitBattleTypes.Count;
                    var newUnit = new SpawnUnitInfo();
                    {
                        // mobType receives a race key from the candidate list, not a battle type.
                        newUnit.mobType = subUnitBattleTypes[spwanBattleTypeIdx];
                        newUnit.mobLevel = waveRandom.Next(waveInfo.mobLevel.x, waveInfo.mobLevel.y);
                        newUnit.mobGrade = waveRandom.Next(waveInfo.mobGrade.x, waveInfo.mobGrade.y);
                    };
                    SurvivalUtil.setPosition(tactics, SurvivalUtil.UnitType.Sub, ref newUnit);
                    generateList.Add(newUnit);
                }
            }

            if (mainUnitBattleTypes.Count > 0)
            {
                for (int spawnIdx = 0; spawnIdx < mainRoleNum; spawnIdx++)
                {
                    int spwanBattleTypeIdx = waveRandom.Next()%mainUnitBattleTypes.Count;
                    var newUnit = new SpawnUnitInfo();
                    {
                        newUnit.mobType = mainUnitBattleTypes[spwanBattleTypeIdx];
                        newUnit.mobLevel = waveRandom.Next(waveInfo.mobLevel.x, waveInfo.mobLevel.y);
                        newUnit.mobGrade = waveRandom.Next(waveInfo.mobGrade.x, waveInfo.mobGrade.y);
                    };
                    SurvivalUtil.setPosition(tactics, SurvivalUtil.UnitType.Main, ref newUnit);
                    generateList.Add(newUnit);
                };
            }
            
            // Units become mobs only after every position is set. Each gets a new Uid, 0 and null
            // for hp and shields, and true as the last flag.
            for (int spawnIdx = 0; spawnIdx < generateList.Count; spawnIdx++)
            {
                var spawnUnit = generateList[spawnIdx];
                spawnUnit.createAndAddMobInfo(teamInfo, Uid.gen().ToString(), 0, null, true);
            }
            
            return teamInfo;
        }
        
        /// <summary>
        /// Picks one more monster for a running survival wave. It counts the team's current Sub
        /// combatants and compares that with the sub quota for the current team size. Under quota
        /// it draws a sub candidate, otherwise a main one. It returns null, rather than switching
        /// role, when the needed list is empty. Example: 5 combatants at 30 percent gives 1.5 + 0.5
        /// = 2, so with 2 subs already present a main unit is drawn.
        /// </summary>
        public MonsterInfo createSurvivalMonsterInfo(int randSeed, int magicAttr, int waveIdx, int accumTick, MonsterTeam team)
        {
            if (waveIdx >= survivalInfo.waves.Count)
            {
                return null;
            }
            
            var waveInfo = survivalInfo.waves[waveIdx];
            var mainUnitBattleTypes = new List<int>();
            var subUnitBattleTypes = new List<int>();
                        
            SurvivalUtil.buildSpawnCandidateList(randSeed, 
                waveInfo.mainUnitBattleTypes, magicAttr, waveIdx,
                ref mainUnitBattleTypes, ref subUnitBattleTypes);
            
            var subUnitCount = 0;
            var combatants = team.getCombatants();
            combatants.ForEach((monster) =>
            {
                // Each combatant is classified by passing its roleType through GetUnitType.
                if (SurvivalUtil.GetUnitType(monster.getInfo().roleType) == SurvivalUtil.UnitType.Sub)
                {
                    subUnitCount++;
                }
            });

            var subRatio = combatants.Count * (survivalInfo.subRoleRatio / 100.0f) + 0.5f;
            var maxSubRoleNum = (int)subRatio;
            
            // Adding accumTick gives each spawn moment its own sequence. The draws go level, then
            // grade, then candidate index.
            var waveRandom = new MersenneTwister(randSeed + waveIdx + accumTick);

            int mobInfoIndex = -1;
            int level = waveRandom.Next(waveInfo.mobLevel.x, waveInfo.mobLevel.y);
            int grade = waveRandom.Next(waveInfo.mobGrade.x, waveInfo.mobGrade.y);
            if (subUnitCount >= maxSubRoleNum)   // 서브 타입의 유닛을 모두 스폰했다. 메인 타입의 유닛을 스폰해라.
            {
                if (mainUnitBattleTypes.Count == 0)
                {
                    return null;
                }
                var spwanBattleTypeIdx = waveRandom.Next()%mainUnitBattleTypes.Count;
                mobInfoIndex = mainUnitBattleTypes[spwanBattleTypeIdx];
            }
            else
            {
                if (subUnitBattleTypes.Count == 0)
                {
                    return null;
                }
                var spwanBattleTypeIdx = waveRandom.Next()%subUnitBattleTypes.Count;
                mobInfoIndex = subUnitBattleTypes[spwanBattleTypeIdx];
            }
        
            // teamName is set to the team's _id. The unit gets the drawn level and fixed tactics
            // steps of 2 and 0, and is recalculated before the fresh Uid is assigned last.
            MonsterGenerator mg = new MonsterGenerator(-1);
            var minfo = mg.generateMonster(mobInfoIndex, grade, -1, -1, -1);
            minfo.teamName = team.getTeamInfo()._id;
            minfo.level = level;
            minfo.setTacticsAggressionStep (2);
            minfo.setTacticsAttackPriorityStep (0);
            minfo.applyAndCalcAll(null, true, true, true, true, true);
            
            minfo._id = Uid.gen().ToString();
            return minfo;
        }
        
        /// <summary>
        /// Same range scan over survivalInfo.rewardRankRange, with a totalCount of 0 treated as 1.
        /// A matching range with no reward at its index is passed over, and the scan continues.
        /// </summary>
        public Reward.RewardInfo createSurvivalRewardInfo (int randSeed, int rankNo, int totalCount)
        {
            if (0 == totalCount)
            {
                totalCount = 1;
            }
            int rankPercent = (int)((float)rankNo/(float)totalCount * 100);
            
            bool    isRewardExsist = false;
            RewardPresetInfo rewardPreset = new RewardPresetInfo ();
            for (int i = 0; i < survivalInfo.rewardRankRange.Count; ++i)
            {
                int minRangeValue = survivalInfo.rewardRankRange [i].x;
                int maxRangeValue = survivalInfo.rewardRankRange [i].y;

                int checkTargetValue = rankNo;
                if ((int)WorldBossCommonInfo.RewardRankType.Percentage == maxRangeValue)
                {
                    checkTargetValue = rankPercent;
                }

                if (checkTargetValue <= minRangeValue)
                {
                    if (i < survivalInfo.rewards.Count)
                    {
                        isRewardExsist = true;
                        rewardPreset = survivalInfo.rewards [i];
                        break;
                    }
                }
            }

            if (isRewardExsist)
            {
                return Reward.createRewardInfo (randSeed, -1, -1, -1, null, null, null, rewardPreset, true);
            }
            
            return null;
        }
        
        //------------- 레이드 다시 --------------
        
        public int getNextRaidType(int prevType)
        {
            // Same ring walk as getNextSurvivalMagicAttrType, over raidCommonInfo.raidTypeOrder.
            // An unknown prevType starts at the first entry, and the last entry wraps around.
            // Example with [4, 8]: 4 gives 8, 8 gives 4 and -1 gives 4. The order list must be
            // non-empty.
            int idx = -1;
            List<int> ropeList = raidCommonInfo.raidTypeOrder;
            for (int i = 0; i < ropeList.Count; ++i)
            {
                if (ropeList[i] == prevType)
                {
                    idx = i;
                    break;
                }
            }

            if (-1 == idx)
            {
                idx = 0;
            }
            else
            {
                idx++;
            }

            if (idx >= ropeList.Count)
            {
                idx = 0;
            }
            else if (idx < 0)
            {
                idx = 0;
            }

            return ropeList [idx];
        }

        /// <summary>
        /// Per-member raid reward from memberRewardRankRange and memberRewards, chosen by the
        /// shared range scan with a totalCount of 0 treated as 1. Null when the raid is unknown or
        /// no range with a reward matches.
        /// </summary>
        public Reward.RewardInfo createRaidMemberRewardInfo (int raidType, int randSeed, int rankNo, int totalCount)
        {
            if(totalCount == 0) totalCount = 1;
            RaidInfo raidInfo = findRaid (raidType);
            if (null == raidInfo)
            {
                return null;
            }

            int rankPercent = (int)((float)rankNo/(float)totalCount * 100);

            bool    isRewardExsist = false;
            RewardPresetInfo rewardPreset = new RewardPresetInfo ();
            for (int i = 0; i < raidInfo.memberRewardRankRange.Count; ++i)
            {
                int minRangeValue = raidInfo.memberRewardRankRange [i].x;
                int maxRangeValue = raidInfo.memberRewardRankRange [i].y;

                int checkTargetValue = rankNo;
                if ((int)WorldBossCommonInfo.RewardRankType.Percentage == maxRangeValue)
                {
                    checkTargetValue = rankPercent;
                }

                if (checkTargetValue <= minRangeValue)
                {
                    if (i < raidInfo.memberRewards.Count)
                    {
                        isRewardExsist = true;
                        rewardPreset = raidInfo.memberRewards [i];
                        break;
                    }

                }
            }

            if (isRewardExsist)
            {
                return Reward.createRewardInfo (randSeed, -1, -1, -1, null, null, null, rewardPreset, true);
            }

            return null;
        }

        /// <summary>
        /// Returns the guildRewardCoins amount at the first matching guildRewardRankRange index, or
        /// 0 when the raid is unknown or nothing matches. Example: ranges [(1, other), (5, other)]
        /// with coins [100, 50] give 50 for rank 3 and 0 for rank 6.
        /// </summary>
        public int getRaidGuildReward (int raidType, int rankNo, int totalCount)
        {
            if(totalCount == 0) totalCount = 1;
            RaidInfo raidInfo = findRaid (raidType);
            if (null == raidInfo)
            {
                return 0;
            }

            int rankPercent = (int)((float)rankNo/(float)totalCount * 100);

            for (int i = 0; i < raidInfo.guildRewardRankRange.Count; ++i)
            {
                int minRangeValue = raidInfo.guildRewardRankRange [i].x;
                int maxRangeValue = raidInfo.guildRewardRankRange [i].y;

                int checkTargetValue = rankNo;
                if ((int)WorldBossCommonInfo.RewardRankType.Percentage == maxRangeValue)
                {
                    checkTargetValue = rankPercent;
                }
                if (checkTargetValue <= minRangeValue)
                {
                    if (i < raidInfo.guildRewardCoins.Count)
                    {
                        return raidInfo.guildRewardCoins [i];
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Same scan over guildScoreRewardRankRange, returning the guildScoreRewardScores value at
        /// the matching index, or 0.
        /// </summary>
        public int getRaidGuildScoreReward (int raidType, int rankNo, int totalCount)
        {
            if(totalCount == 0) totalCount = 1;
            RaidInfo raidInfo = findRaid (raidType);
            if (null == raidInfo)
            {
                return 0;
            }

            int rankPercent = (int)((float)rankNo/(float)totalCount * 100);

            for (int i = 0; i < raidInfo.guildScoreRewardRankRange.Count; ++i)
            {
                int minRangeValue = raidInfo.guildScoreRewardRankRange [i].x;
                int maxRangeValue = raidInfo.guildScoreRewardRankRange [i].y;

                int checkTargetValue = rankNo;
                if ((int)WorldBossCommonInfo.RewardRankType.Percentage == maxRangeValue)
                {
                    checkTargetValue = rankPercent;
                }
                if (checkTargetValue <= minRangeValue)
                {
                    if (i < raidInfo.guildScoreRewardScores.Count)
                    {
                        return raidInfo.guildScoreRewardScores [i];
                    }
                }
            }
            return 0;
        }



        //------------- 프리셋 팀 --------------
        
        public bool   addPresetTeam (string name, PresetTeamInfo info)
        {
            // Keyed by name. A duplicate is refused with false, and the first preset stays.
            if (presetTeamMap.ContainsKey(name))
            {
                return false;
            }
            presetTeamMap.Add (name, info);
            return true;
        }

        /// <summary>
        /// Fills the caller's outTeamInfo, which must be non-null. An unknown name leaves it
        /// untouched. Otherwise its _id becomes the preset name, and createAndAddMobInfo runs once
        /// per spawn unit with false as the last flag.
        /// </summary>
        public void createPresetTeamInfo (string name, ref MonsterTeamInfo outTeamInfo)
        {
            if (presetTeamMap.ContainsKey(name) == false)
            {
                return;
            }

            PresetTeamInfo preset = presetTeamMap [name];
            outTeamInfo._id = name;
            for (int i = 0; i < preset.spawnUnits.Count; ++i)
            {
                preset.spawnUnits [i].createAndAddMobInfo (outTeamInfo, Uid.gen().ToString(), 0, null, false);
            }
        }

        /// <summary>
        /// No method of this class reads eliteStageBattleCount, eliteStageResetPrice or any of the
        /// plain int fields after the maps.
        /// </summary>
        public int eliteStageBattleCount;
        public int eliteStageResetPrice;
        
        /// <summary>
        /// Keyed by stageId through addStage; findLevel and findWave reach levels and waves through
        /// it.
        /// </summary>
        public Dictionary<int, StageInfo> stageMap;
        
        public Dictionary<int, RaidInfo> raidMap;
        /// <summary>
        /// Its raidTypeOrder is the ring getNextRaidType walks.
        /// </summary>
        public RaidCommonnInfo raidCommonInfo;
        
        public Dictionary<int, WorldBossInfo> worldBossMap;
        /// <summary>
        /// Its bossTypeOrder is the ring getNextWorldBossType walks.
        /// </summary>
        public WorldBossCommonInfo worldBossCommonInfo;
        
        public Dictionary<int, ColosseumInfo> colosseumMap;
        /// <summary>
        /// Supplies the win and lose points, per-death deductions, grade bonuses and gradeTable
        /// used by the colosseum score methods.
        /// </summary>
        public ColosseumCommonInfo colosseumCommonInfo;
        
        public Dictionary<string, PresetTeamInfo> presetTeamMap;

        public Dictionary<int, ExplorerAIPreset> explorerPresetMap;
        
        /// <summary>
        /// Holds the waves, initialSpawnCount, subRoleRatio and reward ranges read by the survival
        /// builders.
        /// </summary>
        public SurvivalInfo survivalInfo;
        
        public int contineReqCrystal;
        
        public int helperGiftGiveFriendHonorPoint;
        public int helperGiftTakeFriendHonorPoint;
        public int helperGiftGiveAdventurerHonorPoint;
        public int helperGiftTakeAdventurerHonorPoint;
        public int colosseumHonorPoint;
        public int survivalHonorPoint;
        public int worldBossHonorPoint;
        
        public int maxExplorerTurn;
        public int maxBattleCountPerTurn;

        public int adventureLimitTime;
        public int eliteLimitTime;
        public int colossumeLimitTime;
    }
}
