using System.Collections.Generic;

using Core;

namespace Core
{
	public class AchievementUpdater_Promote : AchievementHelper.ProgressUpdator
	{
		private readonly MonsterTeamInfo _teamInfo;

		public AchievementUpdater_Promote(MonsterTeamInfo teamInfo)
		{
			_teamInfo = teamInfo;
		}

		public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (fullInfo.condition.Count == 0) return false;

			Tuple2 condition = fullInfo.condition[0];

			switch ((AchievementTaskType)fullInfo.taskType)
			{
				case AchievementTaskType.PromoteMonster:
				{
					int count = 0;
					for (int i = 0; i < _teamInfo.monsters.Count; ++i)
					{
                        if (_teamInfo.monsters[i].promotionGrade == condition.x) count++;
					}

					AchievementSchema newTaskProgress = new AchievementSchema
					{
						achievementId = oldInfo.achievementId,
						result = count + oldInfo.result
					};

					if (newTaskProgress.result >= condition.y) newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;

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
