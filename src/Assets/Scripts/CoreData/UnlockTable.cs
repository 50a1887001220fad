/*
 * Records which feature unlocks at a stage and level pair or at a team level, and answers whether
 * a feature is still locked. Each Add re-sorts its list, sorting stage entries by stage then level
 * and team-level entries by level, so the queries can stop at the first entry past the given
 * point. A feature counts as unlocked if either list reaches it.
 */
namespace Core
{
    using System.Collections.Generic;

    public class UnlockByStage : System.ICloneable
    {
        public int stage;
        public int level;
        public int unlockType;

        #region ICloneable implementation
        public object Clone()
        {
            UnlockByStage clone = new UnlockByStage();
            clone.stage = stage;
            clone.level = level;
            clone.unlockType = unlockType;

            return clone;
        }
        #endregion
    }

    public class UnlockByTeamLevel : System.ICloneable
    {
        public int level;
        public int unlockType;

        #region ICloneable implementation
        public object Clone()
        {
            UnlockByTeamLevel clone = new UnlockByTeamLevel();
            clone.level = level;
            clone.unlockType = unlockType;

            return clone;
        }
        #endregion
    }

    public class UnlockTable : BalanceData
    {
        public List<UnlockByStage> unlockByStage = new List<UnlockByStage>();
		public List<UnlockByTeamLevel> unlockByTeamLevel = new List<UnlockByTeamLevel>();
		
		public UnlockTable()
		{
		}

        public void Add(UnlockByStage data)
        {
            unlockByStage.Add(data);
            // Re-sorting after each insert keeps the list ordered, which the early breaks in
            // IsLocked and the Find methods rely on. List.Sort is not stable, so entries with
            // equal keys may swap.
            unlockByStage.Sort((UnlockByStage l, UnlockByStage r)=> {
                if (l.stage == r.stage)
                    return l.level.CompareTo(r.level);

                return l.stage.CompareTo(r.stage);
            });
        }

        public void Add(UnlockByTeamLevel data)
        {
            unlockByTeamLevel.Add(data);
            unlockByTeamLevel.Sort((UnlockByTeamLevel l, UnlockByTeamLevel r) => {
                return l.level.CompareTo(r.level);
            });
        }

        /// <summary>
        /// Returns false once either list holds an entry for type at or before the given progress.
        /// Example: an entry at stage 2, level 3 unlocks at stage 2, level 5 or at stage 3, level
        /// 1, but not at stage 2, level 2.
        /// </summary>
        public bool IsLocked(UnlockType type, int stage, int level, int teamLevel)
        {
            // 해금 스테이지 
            foreach(UnlockByStage i in unlockByStage)
            {
                // Because the list is sorted, every later entry is also beyond the current
                // progress.
                if( i.stage > stage || (i.stage == stage && i.level > level))
                    break;

                if( i.unlockType == (int)type )
                    return false;
            }

            // 해금 팀레벨
            foreach(UnlockByTeamLevel i in unlockByTeamLevel) 
            {
                if(i.level > teamLevel)
                    break;

                if(i.unlockType == (int)type )
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Appends each unlock type registered for exactly this team level to results, without
        /// clearing results first, and returns whether any were added.
        /// </summary>
        public bool FindUnlockByTeamLevel(int level, List<int> results)
        {
            bool flag = false;
            foreach (UnlockByTeamLevel i in unlockByTeamLevel)
            {
                if (i.level > level)
                    break;

                if (i.level == level)
                {
                    results.Add(i.unlockType);
                    flag = true;
                }
            }

            return flag;
        }

        /// <summary>
        /// Works like FindUnlockByTeamLevel but matches the exact stage and level pair.
        /// </summary>
        public bool FindUnlockByStage(int stage, int level, List<int> results)
        {
            bool flag = false;
            foreach (UnlockByStage i in unlockByStage)
            {
                if (i.stage >= stage && i.level > level)
                    break;

                if (i.stage == stage && i.level == level)
                {
                    results.Add(i.unlockType);
                    flag = true;
                }
            }

            return flag;
        }
    }
}
