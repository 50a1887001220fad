using System.Collections.Generic;

using Core;

namespace Core
{
	public class AchievementUpdater_Friend : AchievementHelper.ProgressUpdator
	{
		private int _friend_count;
	
		public AchievementUpdater_Friend(int friend_count)
		{
			_friend_count = friend_count;
		}

		public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (fullInfo.condition.Count <= 0) return false;
			Tuple2 condition = fullInfo.condition[0];
			
			switch ((AchievementTaskType)fullInfo.taskType)
			{
				case AchievementTaskType.MakeFriend:	
				{
					AchievementSchema newTaskProgress = new AchievementSchema
					{
						achievementId = oldInfo.achievementId,
						result = _friend_count
                    };

					if (_friend_count >= condition.y) newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;
					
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
