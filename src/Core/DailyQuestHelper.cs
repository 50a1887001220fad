/*
 * Hands the caller's list by reference to PickRandomDailyQuest on the achievement table from
 * BalanceManager.
 */
namespace Core
{
    using System.Collections.Generic;

    public static class DailyQuestHelper
    {
        public static void SelectRandomDailyQuests(ref List<int> result)
        {
            AchievementTable atab = BalanceManager.getAchievementTable();
            atab.PickRandomDailyQuest(ref result);
        }
    }
}
