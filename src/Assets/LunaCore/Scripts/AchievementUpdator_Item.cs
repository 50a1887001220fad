using System.Collections.Generic;

using Core;

namespace Core
{
	public class AchievementUpdater_Item : AchievementHelper.ProgressUpdator
	{
		private readonly List<ItemSchema> _items;
	
		public AchievementUpdater_Item(List<ItemSchema> items)
		{
			_items = items;
		}

		public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (fullInfo.condition.Count == 0) return false;

			switch ((AchievementTaskType)fullInfo.taskType)
			{
				case AchievementTaskType.CollectAnyItem:
				{
					Tuple2 condition = fullInfo.condition[0];

					AchievementSchema newTaskProgress = new AchievementSchema
					{
						achievementId = oldInfo.achievementId,
						result = oldInfo.result + _items.Count
					};

					if (newTaskProgress.result >= condition.y)
						newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;

					if (newTaskProgress.result != oldInfo.result)
					{
						AchievementHelper.UpdateResult(ref outResult, newTaskProgress);
						return true;
					}
					
					return true;
				}
			}

			return false;
		}
	}
}
