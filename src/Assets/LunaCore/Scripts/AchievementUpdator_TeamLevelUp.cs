using System.Collections.Generic;
using System;

using Core;

namespace Core
{
	public class AchievementUpdater_TeamLevelUp : AchievementHelper.ProgressUpdator
	{
        private int _newTeamLevel;

		public AchievementUpdater_TeamLevelUp(int newTeamLevel)
		{
			_newTeamLevel = newTeamLevel;
		}

        public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
        {
			if (fullInfo.condition.Count <= 0) return false;

			switch ((AchievementTaskType)fullInfo.taskType)
			{
				case AchievementTaskType.TeamLevelup:
				{
					Tuple2 condition = fullInfo.condition[0];
					
					if (_newTeamLevel >= condition.y) 
					{
						AchievementSchema newTaskProgress = new AchievementSchema
						{
							achievementId = oldInfo.achievementId,
							result = AchievementSchema.RESULT_COMPLETE
						};
	                    
						if (newTaskProgress.result != oldInfo.result)
						{
							AchievementHelper.UpdateResult(ref outResult, newTaskProgress);
							return true;
						}
					}
				}
				break;
			}

			return false;
        }
	}
}
