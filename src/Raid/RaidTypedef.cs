/*
 * Plain data holders for raid, world boss, colosseum and survival settings, with no logic beyond
 * construction. Each constructor or field initializer allocates the nested objects and lists, so a
 * new instance has empty collections instead of nulls, and its int fields start at zero.
 * Rank-range lists and the reward lists beside them are separate fields. Nothing here keeps their
 * lengths equal, so any pairing by index holds only if the code that fills them keeps it.
 */
using System.Collections.Generic;

namespace Core
{
    /// <summary>
    /// Per-raid-type settings. The constructor allocates bossInfo and all nine lists, so callers
    /// can Add or iterate right after construction without null checks.
    /// </summary>
    public class RaidInfo
    {
        public int type;
        public List<MonsterShield> shields;
        public SpawnUnitInfo bossInfo;
        public int minionSpawnTermTime;
        public bool minionRandomSpawn;
        public List<RaidMInionInfo> minionInfos;
        public int maxNumHelperTeams;
        public int maxMemberChangeNum;
        public int maxNumTimeOut;
        public int timeoutCoolTime;
        public int helperSpawnKeepTIme;
        public int helperSpawnCoolTime;
        public int decEnergyAmount;
        public int battleLimitTime;
        public int battleLimitCount;
        public int bossRepulseDamage;
        /// <summary>
        /// memberRewardRankRange and memberRewards are independent lists, so a reader that walks
        /// them by a shared index should check both counts. The same holds for the guild reward and
        /// guild score pairs below.
        /// </summary>
        public List<Tuple2> memberRewardRankRange;
        public List<RewardPresetInfo> memberRewards;
        public List<Tuple2> guildRewardRankRange;
        public List<int> guildRewardCoins;
        public List<Tuple2> guildScoreRewardRankRange;
        public List<int> guildScoreRewardScores;

        public RaidInfo()
        {
            bossInfo = new SpawnUnitInfo();
            shields = new List<MonsterShield>();
            minionInfos = new List<RaidMInionInfo>();
            memberRewardRankRange = new List<Tuple2>();
            memberRewards = new List<RewardPresetInfo>();
            guildRewardRankRange = new List<Tuple2>();
            guildRewardCoins = new List<int>();
            guildScoreRewardRankRange = new List<Tuple2>();
            guildScoreRewardScores = new List<int>();
        }
    }

    /// <summary>
    /// Settings shared by all raid types. Only raidTypeOrder needs allocating, since the other
    /// fields are ints that default to zero.
    /// </summary>
    public class RaidCommonnInfo
    {
        public int waitingKeepTime;
        public int openKeepTime;
        public int completingKeepTime;
        public int resetBattleCountDelay;
        public int maxNumMonstersInTactics;
        public int minNumMonstersInTactics;
        public List<int> raidTypeOrder;

        public RaidCommonnInfo()
        {
            raidTypeOrder = new List<int>();
        }
    }

    /// <summary>
    /// Unlike RaidInfo, which has a single bossInfo object, this keeps a list of spawn units that
    /// starts empty.
    /// </summary>
    public class WorldBossInfo
    {
        public int bossType;
        public int battleLimitCount;
        public int decEnergyAmount;
        public List<SpawnUnitInfo> spawnUnits;
        public List<Tuple2> rewardRankRange;
        public List<RewardPresetInfo> rewards;

        public WorldBossInfo()
        {
            spawnUnits    = new List<SpawnUnitInfo>();
            rewardRankRange = new List<Tuple2>();
            rewards = new List<RewardPresetInfo>();
        }
    }

    public class WorldBossCommonInfo
    {
        // 보상 순위 범위(rewardRankRange 등)의 y: x를 순위로 볼지 백분율로 볼지
        public enum RewardRankType
        {
            /// <summary>
            /// The explicit values fix each member's integer, so code that compares a stored int
            /// with this enum keeps working even if the members are reordered.
            /// </summary>
            Rank = 0,
            Percentage = 1,
        }

        public int waitingKeepTime;
        public int emergingKeepTime;
        public int completingKeepTime;
        /// <summary>
        /// Starts empty, and nothing here fills it or checks it against any world boss list.
        /// </summary>
        public List<int> bossTypeOrder;
        public WorldBossCommonInfo()
        {
            bossTypeOrder = new List<int>();
        }
    }

    /// <summary>
    /// The parameterless constructor leaves all three amounts at zero.
    /// </summary>
    public class ColosseumRewardInfo
    {
        public int gold;        // 골드
        public int crystal;     // 크리스탈
        public int coloCoin;    // 콜로버스(투기장 코인)

        public ColosseumRewardInfo(){}
        /// <summary>
        /// Arguments map in order g to gold, c to crystal and cc to coloCoin. All three are ints,
        /// so swapped arguments still compile and silently give the wrong amounts.
        /// </summary>
        public ColosseumRewardInfo(int g, int c, int cc) { gold = g; crystal = c; coloCoin = cc; }
    }

    public class ColosseumInfo
    {
        public int colosseumType;
        public List<Tuple2> rankRewardRange;
        public List<ColosseumRewardInfo> rankRewards;
        /// <summary>
        /// rankRewards has rankRewardRange beside it, but gradeRewards has no range list of its own
        /// in this type.
        /// </summary>
        public List<ColosseumRewardInfo> gradeRewards;

        public ColosseumInfo() 
        {
            rankRewardRange = new List<Tuple2>();
            rankRewards     = new List<ColosseumRewardInfo>();
            gradeRewards    = new List<ColosseumRewardInfo>();
        }
    }

    /// <summary>
    /// Has no constructor. The field initializers allocate the three lists, which has the same
    /// effect as the constructors in the other types here.
    /// </summary>
    public class ColosseumCommonInfo
    {
        public int battleCountPerDay;   // 일일 공격 가능 횟수
        public List<int> atkIncPointForGrades = new List<int>();   // 등급 차이 별 보상 증가
        public List<int> defIncPointForGrades = new List<int>();
        public int atkWinPoint;     // 승리시 점수
        public int atkLosePoint;    // 패배시 점수
        public int atkDecPointPerDeath;// 몬스터 죽을 때마다 깍이는 점수
        public int defWinPoint;     // 승리시 점수
        public int defLosePoint;    // 패배시 점수
        public int defDecPointPerDeath;// 몬스터 죽을 때마다 깍이는 점수
        public List<int> gradeTable = new List<int>();
    }

    /// <summary>
    /// mobLevel and mobGrade are allocated as fresh Tuple2 objects, so they are never null on a new
    /// wave.
    /// </summary>
    public class SurvivalWaveInfo
    {
        public Tuple2               mobLevel;
        public Tuple2               mobGrade;
        public List<int>            mainUnitBattleTypes;

        public SurvivalWaveInfo()
        {
            mobLevel = new Tuple2();
            mobGrade = new Tuple2();
            mainUnitBattleTypes = new List<int>();
        }
    }

    public class SurvivalInfo
    {
        public int                  waitingKeepTime;
        public int                  openKeepTime;
        public int                  completingKeepTime;
        public List<Tuple2>         rewardRankRange;
        public List<RewardPresetInfo> rewards;
        public int maxRound;
        public int maxWave;
        public int battleLimitTime;
        public int spawnDelayTime;
        public int fastSpawnDelayTime;
        public int initialSpawnCount;
        public int maxSpawnCount;
        public int subRoleRatio;
        public int killBonusScoreInterval;
        public int killBonusScore;
        public int waveClearBonus;
        public int maxNumMonstersInTactics;
        public int minNumMonstersInTactics;
        public int maxMemberChangeNum;
        /// <summary>
        /// Starts empty. The maxWave field is a separate int, and nothing in this type ties it to
        /// waves.Count.
        /// </summary>
        public List<SurvivalWaveInfo>   waves;

        public SurvivalInfo()
        {
            rewardRankRange = new List<Tuple2>();
            rewards = new List<RewardPresetInfo>();
            waves = new List<SurvivalWaveInfo>();
        }
    }
}
