using System.Collections.Generic;

using Core;

namespace Core
{
	public class AchievementUpdater_FinishBattle : AchievementHelper.ProgressUpdator
	{
		private readonly BattleType _battleType;
		private readonly int _stageId;

		public AchievementUpdater_FinishBattle(BattleType battleType, int stageId)
		{
			_battleType = battleType;
			_stageId = stageId;
		}

		public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (fullInfo.condition.Count == 0) return false;

			switch ((AchievementTaskType)fullInfo.taskType)
			{
				case AchievementTaskType.FinishColosseum:
				case AchievementTaskType.FinishSurvival:
				case AchievementTaskType.FinishAdventure:
				case AchievementTaskType.FinishDungeon:
					return CheckFinishBattle((AchievementTaskType)fullInfo.taskType, _battleType, _stageId, oldInfo, fullInfo, ref outResult);
			}

			return false;
		}

		private bool CheckBattleType(AchievementTaskType taskType, BattleType _battleType, int _stageId)
		{
			if (taskType == AchievementTaskType.FinishColosseum && _battleType == BattleType.Colosseum) return true;
			if (taskType == AchievementTaskType.FinishSurvival  && _battleType == BattleType.Survival)  return true;

			bool isDungeon = StageID.IsDungeonStage(_stageId);
			if (taskType == AchievementTaskType.FinishAdventure && _battleType == BattleType.Pve && !isDungeon) return true;
			if (taskType == AchievementTaskType.FinishDungeon   && _battleType == BattleType.Pve &&  isDungeon) return true;

			return false;
		}

		private bool CheckFinishBattle(AchievementTaskType taskType, BattleType _battleType, int _stageId, AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			Tuple2 condition = fullInfo.condition[0];

			if (!CheckBattleType(taskType, _battleType, _stageId)) return false;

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
