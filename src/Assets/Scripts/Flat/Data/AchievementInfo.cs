/*
 * Holds the balance data for one achievement: its task type, its prerequisites, a list of (key,
 * value) conditions and a reward bundle. addCondition gives each condition its own bit and ORs
 * that bit into completeConditionFlag, so the mask collects all the bits added. findConditionFlag
 * returns the bit stored for a type.
 */
using System.Collections.Generic;

namespace Core
{
  public class AchievementRewardInfo
  {
    public int energy;
    public int gold;
    public int crystal;
    public int honorpoint;
    public int teamExp;
    public MonsterRouletteInfo monster;
    public List<ItemRewardInfo> items;

    public AchievementRewardInfo()
    {
      monster = new MonsterRouletteInfo();
      items = new List<ItemRewardInfo>();
    }
  }


  public class AchievementInfo
  {
    public int id = 0;
    public int taskType = 0;
    public int requireTeamLevel = 0;
    public int requireCompleteAId = 0;
    public List<Tuple2> condition;
    public int completeConditionFlag = 0;
    public bool hiddenInProgress = false;
    public bool hiddenInAll = false;
    public bool deprecated = false;
    public AchievementRewardInfo reward;

    public AchievementInfo()
    {
      condition = new List<Tuple2>();
      reward = new AchievementRewardInfo();
    }

    public void setCondition(int key, int val)
    {
      condition.Clear();
      condition.Add(new Tuple2(key, val));
    }

    /// <summary>
    /// With an empty list, the first call stores flag 2 (1 &lt;&lt; 1) and the second stores 4, so
    /// bit 0 is never set.
    /// </summary>
    public void addCondition(int type)
    {
      // Indexに対応したBitフィールド
      int flag = 1 << (condition.Count + 1);
      condition.Add(new Tuple2(type, flag));
      completeConditionFlag |= flag;
    }

    /// <summary>
    /// Returns the y of the first condition whose x equals type; flag is left unchanged when no
    /// condition matches.
    /// </summary>
    public bool findConditionFlag(int type, ref int flag)
    {
      for (int i=0; i<condition.Count; ++i) {
        if (condition[i].x==type) {
          flag = condition[i].y;
          return true;
        }
      }
      return false;
    }
  }
}
