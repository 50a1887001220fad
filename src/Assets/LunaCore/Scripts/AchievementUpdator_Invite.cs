using System.Collections.Generic;

using Core;

namespace Core
{
	public class AchievementUpdater_Invite : AchievementHelper.ProgressUpdator
	{
		private readonly List<InviteSchema> _inviteList;

		public AchievementUpdater_Invite(List<InviteSchema> inviteList)
		{
			_inviteList = inviteList;
		}
		
		public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (fullInfo.condition.Count == 0) return false;

			if (oldInfo.result == AchievementSchema.RESULT_GOT_REWARD) return false;

			switch ((AchievementTaskType)fullInfo.taskType)
			{
				case AchievementTaskType.Invite:
					if (_inviteList.Count > 0 && _inviteList.Count > oldInfo.result)
					{
						AchievementSchema newTaskProgress = new AchievementSchema();
						newTaskProgress.achievementId = oldInfo.achievementId;

						Tuple2 condition = fullInfo.condition[0];
						if (condition.y <= _inviteList.Count)
						{
							newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;
						}
						else
						{
							newTaskProgress.result = _inviteList.Count;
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
