/*
 * Holds stage layouts: each stage has an ordered list of levels, and its boss type and last level
 * index are read from the final entry. -1 is the answer for an empty stage or a missing boss, and
 * it is also the default for both unlock fields.
 */
using System.Collections.Generic;

namespace Core
{
    // 스테이지
    public class StageInfo
    {
        public int mapType;
        public int stageId;
        public int bossRespawnDelay;
        public List<LevelInfo> levels;
        public int unlockRequireStageId;
        public int unlockRequireLevelIdx;

        public StageInfo()
        {
            levels = new List<LevelInfo>();
            // Starting at -1 rather than 0 means a stage that was never given a requirement can be
            // told apart from one that requires stage 0 or level 0.
            unlockRequireStageId = -1;
            unlockRequireLevelIdx = -1;
        }

        /// <summary>
        /// Looks only at the last level. It walks its waves in order and returns the mobType of the
        /// first unit with isBoss set. With three levels and a boss only in the first one, the
        /// result is -1.
        /// </summary>
        public int getBossType()
        {
            if(levels.Count == 0)
            {
                return -1;
            }
            
            LevelInfo el = levels[levels.Count - 1];
            foreach(WaveInfo wave in el.waves)
            {
                foreach(SpawnUnitInfo unit in wave.spawnUnits)
                {
                    if(unit.isBoss)
                    {
                        return unit.mobType;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the stored levelIdx of the last entry, not levels.Count - 1, so the two differ
        /// when the stored indexes are not 0-based or have gaps.
        /// </summary>
        public int getLastLevelIdx()
        {
            if (levels.Count == 0)
            {
                return -1;
            }

            LevelInfo el = levels[levels.Count - 1];
            return el.levelIdx;
        }
    }

    public class PresetTeamInfo
    {
        public List<SpawnUnitInfo> spawnUnits;

        public PresetTeamInfo()
        {
            spawnUnits = new List<SpawnUnitInfo>();
        }
    }

    public class ExplorerAIPreset
    {
        // 보스 몬스터
        public List<SpawnUnitInfo> spawnUnits = new List<SpawnUnitInfo>();

        // 이곳에서 클리어 할 때마다 드랍하는 보상
        public RewardPresetInfo reward = new RewardPresetInfo();
    }
}
