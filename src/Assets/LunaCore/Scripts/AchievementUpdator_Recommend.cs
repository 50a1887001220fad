using System.Collections.Generic;

using Core;

namespace Core
{
	public class AchievementUpdater_Recommend : AchievementHelper.ProgressUpdator
	{
		private readonly string _recommendee;
		private readonly List<RecommenderDBSchema> _recommenderList;

		public AchievementUpdater_Recommend(string recommendee, List<RecommenderDBSchema> recommenderList)
		{
			_recommendee = recommendee;
			_recommenderList = recommenderList;
		}
		
		public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (fullInfo.condition.Count == 0) return false;

			switch ((AchievementTaskType)fullInfo.taskType)
			{
				case AchievementTaskType.Recommending:
                {
					int recommendCount = string.IsNullOrEmpty(_recommendee) ? 0 : 1;

					if (recommendCount > 0 && recommendCount > oldInfo.result)
					{
						AchievementSchema newTaskProgress = new AchievementSchema();
						newTaskProgress.achievementId = oldInfo.achievementId;

						Tuple2 condition = fullInfo.condition[0];
						if (condition.y <= recommendCount)
						{
							newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;
						}
						else
						{
							newTaskProgress.result = recommendCount;
						}

						if (newTaskProgress.result != oldInfo.result)
						{
							AchievementHelper.UpdateResult(ref outResult, newTaskProgress);
							return true;
						}
					}
                }
                break;
                case AchievementTaskType.BeRecommended:
					if (_recommenderList.Count > 0 && _recommenderList.Count > oldInfo.result)
					{
						AchievementSchema newTaskProgress = new AchievementSchema();
						newTaskProgress.achievementId = oldInfo.achievementId;

						Tuple2 condition = fullInfo.condition[0];
						if (condition.y <= _recommenderList.Count)
						{
							newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;
						}
						else
						{
							newTaskProgress.result = _recommenderList.Count;
						}

						if (newTaskProgress.result != oldInfo.result)
						{
							AchievementHelper.UpdateResult(ref outResult, newTaskProgress);
							return true;
						}
					}
				break;
				case AchievementTaskType.RecommenderGotLevel:
                {
					int recommenderGotLevelCount = 0;

                    foreach (var recommender in _recommenderList)
                    {
                        if (recommender.level >= fullInfo.condition[0].x)
							recommenderGotLevelCount++;
                    }

					if (recommenderGotLevelCount > oldInfo.result)
					{
						AchievementSchema newTaskProgress = new AchievementSchema();
						newTaskProgress.achievementId = oldInfo.achievementId;

						Tuple2 condition = fullInfo.condition[0];
						if (condition.y <= recommenderGotLevelCount)
						{
							newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;
						}
						else
						{
							newTaskProgress.result = recommenderGotLevelCount;
						}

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
