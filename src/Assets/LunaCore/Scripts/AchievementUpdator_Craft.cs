using UnityEngine;
using System.Collections.Generic;

using Core;

namespace Core
{
	public class AchievementUpdater_Craft : AchievementHelper.ProgressUpdator
	{
        private readonly string _itemCategory;
		private readonly int _resultItemType;

		public AchievementUpdater_Craft(string itemCategory, int resultItemType)
        {
            _itemCategory = itemCategory;
			_resultItemType = resultItemType;
		}

		public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (fullInfo.condition.Count == 0) return false;

			switch ((AchievementTaskType)fullInfo.taskType)
			{
				case AchievementTaskType.UpgradeEquipment: return UpdateAchievement(true, oldInfo, fullInfo, ref outResult);
                case AchievementTaskType.UpgradeWeapon:    return UpdateAchievement(_itemCategory == "weapon", oldInfo, fullInfo, ref outResult);
				case AchievementTaskType.UpgradeArmor:     return UpdateAchievement(_itemCategory == "armor", oldInfo, fullInfo, ref outResult);
				case AchievementTaskType.UpgradeAccessory: return UpdateAchievement(_itemCategory == "acc", oldInfo, fullInfo, ref outResult);

				case AchievementTaskType.UpgradeWeaponGrade:		return UpdateEquipmentGradeAchievement(_itemCategory == "weapon", oldInfo, fullInfo, ref outResult);
				case AchievementTaskType.UpgradeArmorGrade:			return UpdateEquipmentGradeAchievement(_itemCategory == "armor", oldInfo, fullInfo, ref outResult);
				case AchievementTaskType.UpgradeAccessoryGrade:		return UpdateEquipmentGradeAchievement(_itemCategory == "acc", oldInfo, fullInfo, ref outResult);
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

		private bool UpdateEquipmentGradeAchievement(bool isUpdate, AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (isUpdate)
			{
				Tuple2 condition = fullInfo.condition[0];

				AchievementSchema newTaskProgress = new AchievementSchema
				{
					achievementId = oldInfo.achievementId,
					result = oldInfo.result
				};

				ItemInfo itemInfo = BalanceManager.getItemTable().findItem(_resultItemType);
				if (itemInfo == null) return false;

				if (itemInfo.grade == condition.x) ++newTaskProgress.result;
				
				if (newTaskProgress.result >= condition.y) newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;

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
