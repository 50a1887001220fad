using System.Collections.Generic;

using Core;

namespace Core
{
	public class AchievementUpdater_PvE : AchievementHelper.ProgressUpdator
	{
		private readonly MonsterTeamInfo _teamInfo;
		private readonly MonsterTeamInfo _wildMobTeamInfo;
		private readonly int _stageId;
        private readonly int _levelIdx;
		private readonly int _avgRank;

		public AchievementUpdater_PvE(MonsterTeamInfo teamInfo, MonsterTeamInfo wildMobTeaminfo, int stageId, int levelIdx, int avgRank)
		{
			_teamInfo = teamInfo;
			_wildMobTeamInfo = wildMobTeaminfo;
			_stageId = stageId;
            _levelIdx = levelIdx;
			_avgRank = avgRank;
		}

		public override bool Do(AchievementSchema oldInfo, AchievementInfo fullInfo, ref List<AchievementSchema> outResult)
		{
			if (fullInfo.condition.Count == 0) return false;

			switch ((AchievementTaskType)fullInfo.taskType)
			{
				case AchievementTaskType.ClearLevel:
				{
					Tuple2 condition = fullInfo.condition[0];

					if (condition.x == _stageId && condition.y == _levelIdx)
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
				case AchievementTaskType.KillMonster:
				{
					Tuple2 condition = fullInfo.condition[0];

					AchievementSchema newTaskProgress = new AchievementSchema
					{
						achievementId = oldInfo.achievementId,
						result = oldInfo.result
					};

					if (_wildMobTeamInfo != null)
					{
						for (int i = 0; i < _wildMobTeamInfo.monsters.Count; i++)
						{
							MonsterInfo deadMonster = _wildMobTeamInfo.monsters[i];
							if (deadMonster.raceType == condition.x)
								newTaskProgress.result++;
						}
					}

					if (newTaskProgress.result >= condition.y)
						newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;

					if (newTaskProgress.result != oldInfo.result)
					{
						AchievementHelper.UpdateResult(ref outResult, newTaskProgress);
						return true;
					}
				}
				break;
				case AchievementTaskType.KillAnyMonster:
				{
					Tuple2 condition = fullInfo.condition[0];

					AchievementSchema newTaskProgress = new AchievementSchema
					{
						achievementId = oldInfo.achievementId,
						result = oldInfo.result
					};

					if (_wildMobTeamInfo != null)
					{
						newTaskProgress.result += _wildMobTeamInfo.monsters.Count;
					}

					if (newTaskProgress.result >= condition.y)
						newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;

					if (newTaskProgress.result != oldInfo.result)
					{
						AchievementHelper.UpdateResult(ref outResult, newTaskProgress);
						return true;
					}
				}
				break;
				case AchievementTaskType.KillBossMonster:
				{
					Tuple2 condition = fullInfo.condition[0];

					AchievementSchema newTaskProgress = new AchievementSchema
					{
						achievementId = oldInfo.achievementId,
						result = oldInfo.result
					};

					if (_wildMobTeamInfo != null)
					{
						for (int i = 0; i < _wildMobTeamInfo.monsters.Count; i++)
						{
						    MonsterInfo deadMonster = _wildMobTeamInfo.monsters[i];

						    if (deadMonster.isBoss())
						        newTaskProgress.result++;
						}
					}

					if (newTaskProgress.result >= condition.y)
						newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;

					if (newTaskProgress.result != oldInfo.result)
					{
						AchievementHelper.UpdateResult(ref outResult, newTaskProgress);
						return true;
					}
				}
				break;
				case AchievementTaskType.WinPvE:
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
				break;
				case AchievementTaskType.ClearStage:
				{
					Tuple2 condition = fullInfo.condition[0];

					if (condition.x == _stageId && condition.y <= _avgRank)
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
                case AchievementTaskType.UpgradeMonsterGradeAndFullLevel:
                {
					Tuple2 condition = fullInfo.condition[0];

					int count = 0;
					for (int i = 0; i < _teamInfo.monsters.Count; i++)
					{
                        if (_teamInfo.monsters[i].grade > condition.x)
						{
                            count++;
						}
                        else if (_teamInfo.monsters[i].grade == condition.x)
						{
                            MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(_teamInfo.monsters[i].raceType);
                            if (raceInfo == null) continue;

                            int maxLevel = BalanceManager.getMonsterParameter().getMaxMonsterLevel(raceInfo.grade);
                            if (_teamInfo.monsters[i].level >= maxLevel)
							{
                                count++;
                            }
                        } 
					}

					AchievementSchema newTaskProgress = new AchievementSchema 
					{
						achievementId = oldInfo.achievementId,
						result = count > oldInfo.result ? count : oldInfo.result
					};
                        
					if (newTaskProgress.result >= condition.y)
                        newTaskProgress.result = AchievementSchema.RESULT_COMPLETE;

					if (newTaskProgress.result != oldInfo.result)
					{
						AchievementHelper.UpdateResult(ref outResult, newTaskProgress);
						return true;
					}
                }
                break;
                case AchievementTaskType.MonsterMaxLevel:
                {
					Tuple2 condition = fullInfo.condition[0];

                    for (int i = 0; i < _teamInfo.monsters.Count; i++)
                    {
                        MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(_teamInfo.monsters[i].raceType);
                        if (raceInfo == null) continue;

                        int maxLevel = BalanceManager.getMonsterParameter().getMaxMonsterLevel(raceInfo.grade);

						if (_teamInfo.monsters[i].raceType == condition.x && _teamInfo.monsters[i].level >= maxLevel)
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
                }
                break;
			}

			return false;
		}
	}
}
