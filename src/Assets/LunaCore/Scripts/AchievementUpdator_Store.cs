using System.Collections.Generic;

using Core;

namespace Core
{
	public class AchievementUpdater_Store : AchievementHelper.ProgressUpdator
    {
        private readonly AchievementTaskType _executedTask;
        private readonly int _count;

        public AchievementUpdater_Store(AchievementTaskType executedTask, int count)
        {
            _executedTask = executedTask;
            _count = count;
        }

		public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (fullInfo.condition.Count == 0) return false;

			switch ((AchievementTaskType)fullInfo.taskType)
			{
				case AchievementTaskType.HireMonsterByHonorPoint:
				case AchievementTaskType.HireMonsterByCrystal:
				case AchievementTaskType.BuyEnergy:
				case AchievementTaskType.BuyMaterial:
					if ((int)_executedTask == fullInfo.taskType)
					{
						Tuple2 condition = fullInfo.condition[0];

						AchievementSchema newTaskProgress = new AchievementSchema();
						newTaskProgress.achievementId = oldInfo.achievementId;
						newTaskProgress.result = oldInfo.result + _count;

						if (newTaskProgress.result >= condition.y)
						{
							newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;
						}

						if (newTaskProgress.result != oldInfo.result)
						{
							AchievementHelper.UpdateResult(ref outResult, newTaskProgress);
							return true;
						}

						return false;
					}
				break;
				case AchievementTaskType.BuyTimes:
				{
					Tuple2 condition = fullInfo.condition[0];

					AchievementSchema newTaskProgress = new AchievementSchema();
					newTaskProgress.achievementId = oldInfo.achievementId;
					newTaskProgress.result = oldInfo.result + 1;

					if (newTaskProgress.result >= condition.y)
					{
						newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;
					}

					if (newTaskProgress.result != oldInfo.result)
					{
						AchievementHelper.UpdateResult(ref outResult, newTaskProgress);
						return true;
					}
				}
				break;
			}

			return false;
		}
	}
}
