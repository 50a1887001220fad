using System.Collections.Generic;

using Core;

namespace Core
{
	public class AchievementUpdater_Monster : AchievementHelper.ProgressUpdator
	{
        private string _category;
		private MonsterTeamInfo _teamInfo;
	
		public AchievementUpdater_Monster(string category, MonsterTeamInfo teamInfo)
		{
			_category = category;
			_teamInfo = teamInfo;
		}

		public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (fullInfo.condition.Count <= 0) return false;

			switch ((AchievementTaskType)fullInfo.taskType)
			{
				case AchievementTaskType.MixedMonster        : return UpdateAchievement(_category == "MixedMonster", oldInfo, fullInfo, ref outResult);
                case AchievementTaskType.UseSoulStone        : return UpdateAchievement(_category == "UseSoulStone", oldInfo, fullInfo, ref outResult);
				case AchievementTaskType.UpgradeMonsterGrade : return UpdateAchievement(_category == "UpgradeMonsterGrade", oldInfo, fullInfo, ref outResult);
			}

			return false;
		}

		private bool UpdateAchievement(bool isUpdate, AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (isUpdate)
			{
				Tuple2 condition = fullInfo.condition[0];

				AchievementSchema newTaskProgress = new AchievementSchema
				{
					achievementId = oldInfo.achievementId,
					result = oldInfo.result
				};

				int test = 0;
				for (int i = 0; i < _teamInfo.monsters.Count; ++i)
				{
					if (_teamInfo.monsters[i].grade == condition.x)
						++test;
				}
				newTaskProgress.result = newTaskProgress.result + test;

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
