using System.Collections.Generic;

using Core;

namespace Core
{
    public static class AchievementHelper
    {
        public static void UpdateResult(ref  List<AchievementSchema> outResult, AchievementSchema newInfo)
        {
            for (int i = 0; i < outResult.Count; i++)
            {
                if (outResult[i].achievementId == newInfo.achievementId)
                {
                    if (outResult[i].result == AchievementSchema.RESULT_GOT_REWARD)
                        return;

                    outResult[i].result = newInfo.result;
                    return;
                }
            }
            outResult.Add(newInfo);
        }
        
        public static AchievementSchema findProgressingAchievement(List<AchievementSchema> achievement, int id)
        {
            for (int i = 0; i < achievement.Count; i++)
            {
                AchievementSchema schema = achievement[i];
                if (schema.achievementId == id
                    && schema.result != AchievementSchema.RESULT_GOT_REWARD
                    && schema.result != AchievementSchema.RESULT_COMPLETE)
                {
					return achievement[i];
				}
			}
			return null;
		}
		
		public static bool hasWaitOrCompletedAchievement(List<AchievementSchema> achievement, int id)
		{
			for (int i = 0; i < achievement.Count; i++)
			{
				AchievementSchema schema = achievement[i];
				if (schema.achievementId == id)
				{
					if (schema.result == AchievementSchema.RESULT_GOT_REWARD || schema.result == AchievementSchema.RESULT_COMPLETE)
					{
						return true;
					}
				}
			}
			return false;
		}
		
		public static void CombineWithNewAchievement(MonsterTeamInfo teamInfo, int newTeamLevel)
        {
            List<int> matchIds = new List<int>();

            AchievementTable achievementTable = BalanceManager.getAchievementTable();
            foreach (var pair in achievementTable.infoMap)
            {
                AchievementInfo achievementInfo = pair.Value;
                if (achievementInfo.requireTeamLevel <= newTeamLevel && !AchievementId.IsDailyQuest(achievementInfo.id))
                    matchIds.Add(achievementInfo.id);
            }

            for (int i = 0; i < matchIds.Count; ++i)
            {
                bool find = false;
                foreach (AchievementSchema schema in teamInfo.achievement)
                {
                    if (schema.achievementId == matchIds[i])
                    {
                        find = true;
                        break;
                    }
                }

                if (!find)
                {
                    AchievementSchema newSchema = new AchievementSchema { achievementId = matchIds[i] };
                    teamInfo.achievement.Add(newSchema);
                }
            }
		}

		public abstract class ProgressUpdator
		{
			public abstract bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult);

			//Returns true if new achievement net got
			private bool Foreach(AchievementTable table, List<AchievementSchema> achievementList, ref List<AchievementSchema> outResult)
			{
				if (table == null) return false;

				for (int i = 0; i < achievementList.Count; ++i)
				{
					AchievementSchema schema = achievementList[i];

					if (schema.result == AchievementSchema.RESULT_GOT_REWARD || schema.result == AchievementSchema.RESULT_COMPLETE)
						continue;

					AchievementInfo info = table.find(schema.achievementId);
					if (info == null) continue;

					Do(schema, info, ref outResult);
				}

				return outResult.Count > 0;
			}

			public ProgressUpdator Update(MonsterTeamInfo teamInfo, ref Reward.RewardInfo outRewardInfo)
			{
				Update(teamInfo.achievement, ref outRewardInfo.updatedAchievements);
				Update(teamInfo.dailyQuest, ref outRewardInfo.updatedDailyQuests);
				UpdateCompleteDailyQuest(teamInfo.dailyQuest, ref outRewardInfo.updatedDailyQuests);
				return this;
			}

			public ProgressUpdator Update(List<AchievementSchema> achivementList, ref List<AchievementSchema> outResult)
			{
				AchievementTable table = BalanceManager.getAchievementTable();

				bool changed = Foreach(table, achivementList, ref outResult);

				foreach (AchievementSchema result in outResult)
				{
					AchievementSchema exist = findProgressingAchievement(achivementList, result.achievementId);
					if (exist != null) exist.result = result.result;
				}

				return this;
			}

			public void UpdateCompleteDailyQuest(List<AchievementSchema> achivementList, ref List<AchievementSchema> outResult)
			{
				AchievementTable table = BalanceManager.getAchievementTable();
				AchievementInfo completeQuestInfo = null;
				AchievementSchema completeQuestResult = null;
				int completedQuest = 0;

				for (int i = 0; i < achivementList.Count; ++i)
				{
					AchievementSchema schema = achivementList[i];
					AchievementInfo info = table.find(schema.achievementId);
					if (info == null) return;

					bool notCompleted = schema.result != AchievementSchema.RESULT_GOT_REWARD
						&& schema.result != AchievementSchema.RESULT_COMPLETE;
					if (info.taskType == (int)AchievementTaskType.CompleteDailyQuest && notCompleted)
					{
						completeQuestResult = schema;
						completeQuestInfo = info;
						continue;
					}

					if (schema.result == AchievementSchema.RESULT_GOT_REWARD || 
						schema.result == AchievementSchema.RESULT_COMPLETE)
					{
						++completedQuest;
					}
				}

				if (completeQuestResult == null) return;

				if (completeQuestResult.result < completedQuest)
				{
					int newResult = completedQuest;
					if (completeQuestInfo.condition[0].y <= completedQuest)
					{
						newResult = AchievementSchema.RESULT_COMPLETE;
					}

					outResult.Add(new AchievementSchema {achievementId = completeQuestResult.achievementId, result = newResult});
				}
			}
		}
	}
}
