/*
 * Indexes achievement records by id and looks them up by id, or by task type plus first condition.
 * It also builds rewards and draws a daily quest set. Lookups by type scan infoMap and return the
 * first match in dictionary order. On first use, PickRandomDailyQuest sorts every daily-quest id
 * into five groups by task-type range. Each call then shuffles the groups and appends a fixed
 * number of ids from each to the caller's list.
 */
using System;
using System.Collections.Generic;

namespace Core
{
  class DailyQuestGroup
  {
    private List<int> questIds = new List<int>();
    
    public DailyQuestGroup()
    {
    }
    
    public void Add(int id)
    {
      questIds.Add(id);
    }
    
    /// <summary>
    /// Shuffles in place, then appends the first min(count, size) ids; a group of one asked for two
    /// adds just that one. result is appended to, never cleared.
    /// </summary>
    public void Pick(int count, List<int> result)
    {
      Shuffle();
      int _count = Math.Min(count, questIds.Count);
      for (int i = 0; i < _count; i++) {
        result.Add(questIds[i]);
      }
    }
    
    private void Shuffle()
    {
      System.Random r = new System.Random(DateTime.Now.Millisecond);
      for (int i = 0; i < questIds.Count - 1; i++) {
        // j is always after i, so with two or more ids every element leaves its starting slot.
        int j = r.Next(i + 1, questIds.Count);
        int value = questIds[j];
        questIds[j] = questIds[i];
        questIds[i] = value;
      }
    }
  }
  
  public class AchievementTable : BalanceData
  {
    public Dictionary<int, AchievementInfo> infoMap;
    
    private DailyQuestGroup huntingGroup = new DailyQuestGroup();
    private DailyQuestGroup battleGroup = new DailyQuestGroup();
    private DailyQuestGroup upgradeGroup = new DailyQuestGroup();
    private DailyQuestGroup storeGroup = new DailyQuestGroup();
    private DailyQuestGroup completeAllGroup = new DailyQuestGroup();
    private bool groupInited = false;

    public AchievementTable()
    {
      infoMap = new Dictionary<int, AchievementInfo>();
    }

    /// <summary>
    /// Keeps the first record for an id; later duplicates are dropped instead of making
    /// Dictionary.Add throw.
    /// </summary>
    public void add(AchievementInfo info)
    {
      if (find(info.id)!=null) {
        return;
      }

      infoMap.Add(info.id, info);
    }

    public AchievementInfo find(int id)
    {
      if (infoMap.ContainsKey(id)) {
        return infoMap[id];
      }
      return null;
    }

    public AchievementInfo findMaxLevel(int raceType)
    {
      MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
      // The race only has to exist in the monster parameters; raceInfo is not used past this
      // check.
      if (raceInfo==null) {
        return null;
      }

      foreach (var info in infoMap.Values) {
        if (info.taskType!=(int)AchievementTaskType.UpgradeMaxLevel) {
          continue;
        }
        // Matching reads condition[0], so each UpgradeMaxLevel record must have at least one
        // condition, and its x holds the race type.
        if (info.condition[0].x!=raceType) {
          continue;
        }
        return info;
      }
      return null;
    }

    public AchievementInfo findClearLevel(int stageId, int levelIdx)
    {
      foreach (var info in infoMap.Values) {
        if (info.taskType!=(int)AchievementTaskType.ClearLevel) {
          continue;
        }
        // The first condition's x is the stage id and its y is the level index.
        if (info.condition[0].x!=stageId||
            info.condition[0].y!=levelIdx) {
          continue;
        }
        return info;
      }
      return null;
    }

    public Reward.RewardInfo createRewardInfo(MonsterTeamInfo teamInfo, int achievementId, int randSeed)
    {
      AchievementInfo info = find(achievementId);
      if (info==null) {
        return null;
      }

      // Copies the reward fields into a preset; monster and items are the same objects the table's
      // record holds, not copies.
      RewardPresetInfo preset = new RewardPresetInfo();
      preset.gold = info.reward.gold;
      preset.crystal = info.reward.crystal;
      preset.energy = info.reward.energy;
      preset.honorpoint = info.reward.honorpoint;
      preset.monsters = info.reward.monster;
      preset.teamExp = info.reward.teamExp;
      preset.items = info.reward.items;
      preset.giveAllItems = true;

      return Reward.createRewardInfo(randSeed, -1, -1, -1, teamInfo, null, null, preset, true);
    }
    
    private bool FindInArray(int[] array, int count, int value)
    {
      for (int i = 0; i < count; ++i) {
        if (array[i] == value) {
          return true;
        }
      }
      return false;
    }
    
    /// <summary>
    /// Appends at most eight ids: two store or hunting, two battle, three upgrade and one
    /// completion, with fewer when a group is short.
    /// </summary>
    public void PickRandomDailyQuest(ref List<int> result)
    {
      InitDailyQuestGroup();
      
      //土、日が対象
      DateTime now = DateTime.Now;
      // On Saturday and Sunday in local time, store quests take the place of hunting quests.
      if (now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday) {
        storeGroup.Pick(2, result);
      } else {
        huntingGroup.Pick(2, result);
      }
      
      battleGroup.Pick(2, result);
      upgradeGroup.Pick(3, result);
      completeAllGroup.Pick(1, result);
    }
    
    private void InitDailyQuestGroup()
    {
      // Groups are built once, so records added to infoMap afterwards never reach them.
      if (groupInited) {
        return;
      }
      groupInited = true;
      
      foreach (KeyValuePair<int, AchievementInfo> pair in infoMap) {
        int id = Convert.ToInt32(pair.Key);
        AchievementInfo info = pair.Value;
        
        if (AchievementId.IsDailyQuest(id)) {
          AchievementTaskType taskType = (AchievementTaskType)info.taskType;
          // The hundreds of the task type choose the group: for example, 250 goes to battle and
          // 420 goes to store.
          if (100 <= (int)taskType && (int)taskType < 199) {
            huntingGroup.Add(id);
          } else if (200 <= (int)taskType && (int)taskType < 299) {
            battleGroup.Add(id);
          } else if (300 <= (int)taskType && (int)taskType < 399) {
            upgradeGroup.Add(id);
          } else if (400 <= (int)taskType && (int)taskType < 499) {
            storeGroup.Add(id);
          } else if (taskType == AchievementTaskType.CompleteDailyQuestAll) {
            completeAllGroup.Add(id);
          } else {
            // groupInited is already true here, so after this throw later calls do not retry and
            // keep the partly filled groups.
            throw new Exception("Invalid DailyQuestGroup");
          }
        }
      }
    }
  }
}
