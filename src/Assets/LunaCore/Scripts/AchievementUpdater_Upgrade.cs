using System.Collections.Generic;

using Core;

namespace Core
{
	// upgradeType: 수행한 강화의 AchievementTaskType 이름 (예: "StrengthenMonster")
	public class AchievementUpdater_Upgrade : AchievementHelper.ProgressUpdator
	{
		private readonly string _upgradeType;

		public AchievementUpdater_Upgrade(string upgradeType)
		{
			_upgradeType = upgradeType;
		}

		public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (fullInfo.condition.Count == 0) return false;

			if (((AchievementTaskType)fullInfo.taskType).ToString() != _upgradeType) return false;

			Tuple2 condition = fullInfo.condition[0];

			AchievementSchema newTaskProgress = new AchievementSchema
			{
				achievementId = oldInfo.achievementId,
				result = oldInfo.result + 1
			};

			if (newTaskProgress.result >= condition.y)
				newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;

			if (newTaskProgress.result != oldInfo.result)
			{
				AchievementHelper.UpdateResult(ref outResult, newTaskProgress);
				return true;
			}

			return false;
		}
	}
}
