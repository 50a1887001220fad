using System.Collections.Generic;

using Core;

namespace Core
{
	public class AchievementUpdater_LearnSkill : AchievementHelper.ProgressUpdator
	{
        private readonly int _skillType;
		private readonly int _skillLevel;

		public AchievementUpdater_LearnSkill(int skillType, int skillLevel)
        {
            _skillType = skillType;
			_skillLevel = skillLevel;
		}

		public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (fullInfo.condition.Count == 0) return false;

			switch ((AchievementTaskType)fullInfo.taskType)
			{
				case AchievementTaskType.LearnSkill:        return UpdateAchievement(true, oldInfo, fullInfo, ref outResult);
				case AchievementTaskType.LearnLeaderSkill:
					SkillInfo info = BalanceManager.getSkillTable().getInfo(_skillType);
                    if (info == null) return false;
                    return UpdateAchievement(info.header.isLeaderSkill, oldInfo, fullInfo, ref outResult);
				case AchievementTaskType.LearnSkillGrade:
				{
					Tuple2 condition = fullInfo.condition[0];

					AchievementSchema newTaskProgress = new AchievementSchema
					{
						achievementId = oldInfo.achievementId,
						result = oldInfo.result
					};

					if (_skillLevel == condition.x) ++newTaskProgress.result;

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

		private bool UpdateAchievement(bool test, AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (test)
			{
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
			}

			return false;
		}
	}
}
