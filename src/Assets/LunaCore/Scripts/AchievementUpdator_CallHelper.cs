using System.Collections.Generic;

using Core;
using UnityEngine;

namespace Core
{
	public class AchievementUpdater_CallHelper : AchievementHelper.ProgressUpdator
	{
		private readonly bool _isFriend;

		public AchievementUpdater_CallHelper(bool isFriend)
		{
			_isFriend = isFriend;
		}

		public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (fullInfo.condition.Count == 0) return false;

			switch ((AchievementTaskType)fullInfo.taskType)
			{
				case AchievementTaskType.CallAdventurerHelper:
					if (!_isFriend) return DoUpdate(oldInfo, fullInfo, ref outResult);
					break;
				case AchievementTaskType.CallFriendHelper:
					if (_isFriend) return DoUpdate(oldInfo, fullInfo, ref outResult);
					break;
			}

			return false;
		}

		private bool DoUpdate(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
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

			return false;
		}
	}
}
