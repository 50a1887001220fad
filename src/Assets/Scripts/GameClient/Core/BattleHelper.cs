/*
 * Builds a battle report for each mode from a finished BattleWorld, and computes adventure rank
 * and rewards. Every report builder calls getHistoryInfo, which takes the world's match record and
 * merges members' personal records by monster id. Each builder then fills its mode-specific result
 * fields from the world. The raid and world-boss builders return null when no boss is found. The
 * adventure and explorer reward helpers return null when the stage, level or preset lookup fails,
 * so callers must handle null.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using Core.BattleHistory;

namespace Core {
//===========================================================================================
// 클라이언트에서 전투결과 수신후 처리하는 역할을 한다.
// (클라이언트와 서버가 공유하는 부분이 아니다. )
//===========================================================================================

public static class BattleHelper {
	
	//-------------------------------------------------------------------
	// private
	//-------------------------------------------------------------------
	private static HistoryInfo getHistoryInfo(BattleWorld world) {
		// Members with a score of 0 or below are skipped. Members whose info _id matches an
		// already collected record are merged into that record instead of being added again.
		HistoryInfo ret = new HistoryInfo();

		// match record
		ret.matchRecord = world.getMatchRecord();

		// personalRecords
		List<MonsterTeam> teams = world.getTeams();
		foreach (MonsterTeam team in teams) {
			List<Monster> members = team.getAllMembers();
			foreach (Monster member in members) {
				// 0점 보상 필터
				if(member.getRecord().score <= 0){
					continue;
				}

				Monster m = member;

				bool newFlag = true;
				string newUid = m.getInfo()._id;
				// Linear scan over the records collected so far; the first record with this uid
				// takes this member's counters.
				foreach(PersonalRecordInfo pri in ret.personalRecords){
					if(pri.monsterUid == newUid){
						newFlag = false;
						pri.record.kill += m.getRecord().kill;
						pri.record.assist += m.getRecord().assist;
						pri.record.damage += m.getRecord().damage;
						pri.record.attackCount += m.getRecord().attackCount;
						pri.record.criticalCount += m.getRecord().criticalCount;
						pri.record.harm += m.getRecord().harm;
						pri.record.harmNoDef += m.getRecord().harmNoDef;
						pri.record.hitedCount += m.getRecord().hitedCount;
						pri.record.evadeCount += m.getRecord().evadeCount;
						pri.record.healAmount += m.getRecord().healAmount;
						pri.record.healCount += m.getRecord().healCount;
						pri.record.buffCount += m.getRecord().buffCount;
						pri.record.debuffCount += m.getRecord().debuffCount;
						pri.record.blessCount += m.getRecord().blessCount;
						pri.record.curseCount += m.getRecord().curseCount;
						// When merging, the flags can only be switched on; a false value never
						// clears a true one.
						if(m.getRecord().isNewtype){
							pri.record.isNewtype = m.getRecord().isNewtype;
						}
						if(m.getRecord().isMvp){
							pri.record.isMvp = m.getRecord().isMvp;
						}
						// The score is summed and then halved, giving a running pairwise average.
						// For example, 40 then 60 gives (40+60)/2=50, and a third entry of 30
						// gives (50+30)/2=40.
						pri.record.score += m.getRecord().score;
						pri.record.score /= 2;
						break;
					}
				}

				if(newFlag){
					// Team flag, dead state, hp and the info fields come from the first member
					// seen with this id.
					PersonalRecordInfo pr2 = new PersonalRecordInfo{
						teamFlag = team.getTeamFlag(),
						monsterUid = m.getInfo()._id,
						teamName = m.getInfo().teamName,
						level = m.getInfo().level,
						raceType = m.getInfo().raceType,
						roleType = m.getInfo().roleType,
						strengthenLevel = m.getInfo().strengthenLevel,
						record = m.getRecord(),
						dead = m.isDead(),
						grade = m.getInfo().grade,
						hp = m.getCurHp(),
					};

					ret.personalRecords.Add(pr2);
				}
			}
		}

		return ret;
	}

	//-------------------------------------------------------------------
	// public
	//-------------------------------------------------------------------
	public static AdventureBattleReport getAdventureBattleReport(BattleWorld world, int stageId, int levelIdx, int waveIdx) {
		AdventureBattleReport ret = new AdventureBattleReport{
			historyInfo = getHistoryInfo(world),
			resultInfo = {
				accumTick = world.accumTick,
				winTeamFlag = world.getWinTeamFlag()
			},
		};
		return ret;
	}
	
	public static RaidBattleReport getRaidBattleReport(BattleWorld world, RaidStartInfo startInfo) {
		// Without a raid boss, no report is built and null is returned.
		Monster boss = world.findRaidBoss();
		if(boss == null) {
			return null;
		}
		
		RaidBattleReport ret = new RaidBattleReport{
			historyInfo = getHistoryInfo(world),
			resultInfo = {
				accumTick = world.accumTick,
				winTeamFlag = world.getWinTeamFlag(),
				addPoint	= world.getRaidPoint(),
				addDamage	= world.getRaidDamage()
			},
		};

		// Each shield's decrease is its start value minus its current hp. For example, if shield1
		// started at 500 and is now 320, decShield1 is 180. Only indices 0-4 map to fields; the
		// switch ignores any shield beyond index 4.
		for(int i=0; i<boss.getInfo().getShields().Count; i++) {
			int hp = boss.getInfo().getShields()[i].hp;
			switch(i) {
			case 0: ret.resultInfo.decShield1 = startInfo.shield1 - hp; break;
			case 1: ret.resultInfo.decShield2 = startInfo.shield2 - hp; break;
			case 2: ret.resultInfo.decShield3 = startInfo.shield3 - hp; break;
			case 3: ret.resultInfo.decShield4 = startInfo.shield4 - hp; break;
			case 4: ret.resultInfo.decShield5 = startInfo.shield5 - hp; break;
			}
		}

		return ret;
	}
	
	public static ColosseumBattleReport getColosseumBattleReport(BattleWorld world, int atkGrade, int defGrade,
	                                                             bool rechallenge)
	{
		ColosseumBattleReport ret = new ColosseumBattleReport{
			historyInfo = getHistoryInfo(world),
			resultInfo = {
				winTeamFlag = world.getWinTeamFlag(),
				accumTick = world.accumTick,
			},
		};

		// The dead counts of both teams, together with the two grades, feed the stage table's
		// colosseum score. The second argument is true when team flag 0 won.
		int redDeadCount = world.getRedTeam().getDeadMembers().Count;
		int blueDeadCount = world.getBlueTeam().getDeadMembers().Count;
		int addAtkScore, addDefScore;
		BalanceManager.getStageTable().calcColosseumScore(0, world.getWinTeamFlag() == 0, atkGrade, redDeadCount, defGrade, blueDeadCount, out addAtkScore, out addDefScore);
		ret.resultInfo.atkScore = addAtkScore;
		ret.resultInfo.defScore = addDefScore;

		return ret;
	}
	
	public static WorldBossBattleReport getWorldBossBattleReport(BattleWorld world) {
		// The boss is taken from the blue team. The score is the damage it took, max hp minus
		// current hp; for example, 10000 - 7500 = 2500.
		Monster boss = world.getBlueTeam().getBoss();
		if(boss == null) {
			return null;
		}
		
		WorldBossBattleReport ret = new WorldBossBattleReport{
			historyInfo = getHistoryInfo(world),
			resultInfo = {
				accumTick = world.accumTick,
				winTeamFlag = world.getWinTeamFlag(),
				score = boss.getMaxHp() - boss.getCurHp(),
			},
		};

		return ret;
	}
	
	public static SurvivalBattleReport getSurvivalBattleReport(BattleWorld world) {
		// The score is copied from the world's survival state at the time of the call.
		SurvivalBattleReport ret = new SurvivalBattleReport { 
			historyInfo = getHistoryInfo(world),
			resultInfo = {
				accumTick = world.accumTick,
				winTeamFlag = world.getWinTeamFlag(),
				score = world.survival.score
			},
		};
		return ret;
	}
	
	public static ExplorerBattleReport getExplorerBattleReport(BattleWorld world) {
		ExplorerBattleReport ret = new ExplorerBattleReport{
			historyInfo = getHistoryInfo(world),
			resultInfo = {
				accumTick = world.accumTick,
				winTeamFlag = world.getWinTeamFlag(),
			},
		};
		return ret;
	}
	
	/// <summary>
	/// Entries with a score of 0 are treated as empty slots. The other entries count as team
	/// members, and the living ones as alive. An empty or all-zero list gives 0 == 0 and so returns
	/// 3. The check for exactly two entries uses the full list count, including empty slots.
	/// </summary>
	public static int calcAdventureBattleRank(Reward.ScoreInfo scoreInfo) {
		int teamCount = 0;
		int aliveCount = 0;
		foreach (Reward.MonsterScoreInfo msi in scoreInfo.monsters) {
			// score 정보에 빈 칸이 있을 경우
			if (msi.score == 0) {
				continue;
			}
			
			teamCount++;
			// 팀원이 살아 있을 경우
			if (msi.isDead == false) {
				aliveCount++;
			}
		}
		
		// 팀원 전원 생존일 경우
		if (aliveCount == teamCount) {
			return 3;
		}
		// 단신 일 경우
		if (scoreInfo.monsters.Count == 2) {
			return 2;
		}
		
		// Integer division decides the majority. With 5 members, teamCount/2 is 2, so 3 alive
		// gives rank 2 and 2 alive gives rank 1.
		return (aliveCount > teamCount / 2) ? 2 : 1;
	}
	
	/// <summary>
	/// Returns null for an unknown stage or when levelIdx is past the end of the stage's level
	/// list.
	/// </summary>
	public static Reward.RewardInfo getAdventureBattleReward(int randSeed, int stageId, int levelIdx, int avgRank, MonsterTeamInfo teamInfo, Reward.ScoreInfo scoreInfo, Reward.BonusInfo bonusInfo, bool dailyQuestUnlock = false, bool isSkipExpPotionItem = true) {
		StageInfo stageInfo = BalanceManager.getStageTable().findStage(stageId);
		if (stageInfo == null) {
			return null;
		}
		if (levelIdx >= stageInfo.levels.Count) {
			return null;
		}
		RewardPresetInfo reward = stageInfo.levels[levelIdx].reward;
		// Sets checkAllItemChances on the level's reward preset before the preset is passed to
		// createRewardInfo.
		reward.checkAllItemChances = true;
		
		Reward.RewardInfo ret = Reward.createRewardInfo(randSeed, stageId, levelIdx, avgRank, teamInfo, scoreInfo, bonusInfo, reward, isSkipExpPotionItem);
		// Achievement progress for finishing the stage is applied only when dailyQuestUnlock is
		// true. ret is passed by ref so the updater can change the reward.
		if (dailyQuestUnlock) {
			new AchievementUpdater_FinishBattle(Core.BattleType.Adventure, stageId).Update(teamInfo, ref ret);
		}
		return ret;
	}
	
	public static Reward.RewardInfo getExplorerBattleReward(int randSeed, int presetId, MonsterTeamInfo teamInfo) {
		ExplorerAIPreset preset = BalanceManager.getStageTable().findExplorerAIPreset(presetId);
		if (preset == null) {
			return null;
		}
		RewardPresetInfo reward = preset.reward;
		
		// Explorer rewards pass -1 for stage and level, rank 0, and null score and bonus info. The
		// achievement update here runs unconditionally.
		Reward.RewardInfo ret = Reward.createRewardInfo(randSeed, -1, -1, 0, teamInfo, null, null, reward, true);
		new AchievementUpdater_FinishBattle(Core.BattleType.Explorer, presetId).Update(teamInfo, ref ret);
		return ret;
	}
	
	public static Reward.RewardInfo getFinishBattleReward(BattleType battleType, int stageId, MonsterTeamInfo teamInfo) {
		return Reward.createFinishRewardInfo(battleType, stageId, teamInfo);
	}
}

}
