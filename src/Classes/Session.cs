/*
 * Holds the logged-in player's team state for the whole app and applies server results to it. One
 * Session component is found or created on demand and survives scene loads. From Start it runs a
 * coroutine that recharges energy and remodel points from the server clock every second and
 * refreshes the info bar. Other code passes in battle, item, monster, gift, daily-reward, invite
 * and quest results, which overwrite or upsert fields of teamInfo, so teamInfo must be set before
 * those calls. Logout clears the team and shuts down the connected services before loading the
 * login scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LitJson;

using Core;

public class Session : MonoBehaviour
{
	#region Member Fields

	private static Session _instance;

	/// <summary>
	/// Backing store for the server-provided team; _testTeamInfo is returned instead only when
	/// OfflineMode is true.
	/// </summary>
	private MonsterTeamScheme _teamInfo;
	private MonsterTeamScheme _testTeamInfo;
	private bool _offlineMode = false;
	/// <summary>
	/// Starts as the DefaultUserId constant until other code assigns an id.
	/// </summary>
	public string UserId = DefaultUserId;

	private const string DefaultUserId = "default";

	private string _lastOperation = string.Empty;

	#endregion


	#region Properties

	public static Session Instance
	{
		get
		{
			if ( _instance != null )
				return _instance;

			_instance = FindObjectOfType(typeof (Session)) as Session;
			if ( _instance != null )
				return _instance;

			// Only a newly created Session syncs TimeManager with the current local tick; one
			// found in the scene is returned without that sync.
			GameObject go = new GameObject("Session");
			_instance = go.AddComponent<Session>();
			
			// Sync local tick.
			TimeManager.Instance.SyncTick(TimeUtil.GetCurrentTick());

			return _instance;
		}
	}

	/// <summary>
	/// The getter always returns false and the setter stores false whatever is passed, so every
	/// OfflineMode branch in this class is skipped and teamInfo returns _teamInfo.
	/// </summary>
	public bool OfflineMode
	{
		get
		{
			return false;
		}
		set
		{
			_offlineMode = false;
		}
	}

	/// <summary>
	/// Reset to 0 by Logout.
	/// </summary>
	public int PacketCount { get; set; }

	public string LastOperation
	{
		get
		{
			return _lastOperation;
		}
		set
		{
			_lastOperation = value;
		}
	}

	/// <summary>
	/// Empty string while no team is loaded.
	/// </summary>
	public string TeamName
	{
		get
		{
			if ( teamInfo != null )
				return teamInfo._id;

			return string.Empty;
		}
	}

	/// <summary>
	/// Static and backed by LocalSaveData, so it is shared by every caller and used by the version
	/// checks below to pick the current server entry.
	/// </summary>
	public static string CurrentServerName
	{
		get { return LocalSaveData.LastServerName; }
		set { LocalSaveData.LastServerName = value; }
	}

	public MonsterTeamScheme teamInfo
	{
		get
		{
			if (OfflineMode)
			{
				if (BalanceManager.isLoaded == false)
				{
					BalanceDataTool.Instance.loadAllLocalData();
				}

				if ( _testTeamInfo == null )
					_testTeamInfo = createTestData();
			}
			return OfflineMode ? _testTeamInfo : _teamInfo;
		}
		set
		{
			// Both backing fields take the value, and refresh runs only for a non-null team, so
			// Logout can clear the session by assigning null.
			_teamInfo = value;
			_testTeamInfo = value;
			
			if (_teamInfo != null)
				_teamInfo.refresh();
		}
	}

	#endregion


	#region Public Methods

	/// <summary>
	/// Fails when the current server name is not in ServerList. A serverVersion of -1 turns the
	/// comparison off; otherwise the client's CoreVersion.version must be at least serverVersion.
	/// For example, server 12 with client 11 returns false, and client 12 or 13 returns true.
	/// </summary>
	public static bool CheckServerVersion()
	{
		// Check server version.
		GameServerInfo serverInfo = ServerList.Instance.GetServerInfo(CurrentServerName);
		if(serverInfo==null)
		{	
			return false;
		}
		else if (serverInfo.serverVersion != -1 && CoreVersion.version <  serverInfo.serverVersion)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// True only when the current server exists and its balanceDataVersion equals the given version
	/// exactly.
	/// </summary>
	public static bool CheckBalanceDataVersion(int version)
	{
		GameServerInfo serverInfo = ServerList.Instance.GetServerInfo(CurrentServerName);
		if(serverInfo != null && serverInfo.balanceDataVersion == version) return true;

		return false;
	}

	#endregion


	#region Private TEST Methods

	/// <summary>
	/// Each call gives a fresh GUID as itemUid and item level 1; randSeed defaults to -1.
	/// </summary>
	private static Core.ItemSchema createTestItem(int itemType, int amount=1, int randSeed=-1)
	{
		Core.ItemSchema item = new Core.ItemSchema()
		{
			itemUid = System.Guid.NewGuid().ToString(),
			itemType = itemType,
			itemLevel = 1,
			numItems = amount,
			randSeed=randSeed
		};

		return item;
	}

	/// <summary>
	/// Builds a local team for offline play. It starts from a Sandbox team keyed by the machine
	/// name and fixes energy, points, level and currencies. It needs at least one monster in that
	/// team, because the avatar copies monsters[0]. Monsters come from two passes over the race
	/// table plus three fixed ones, so collectable or offering races of grade 5 and above are added
	/// twice. Every stage is marked fully cleared, and the team gets a fixed inventory, a few
	/// quests and achievements, six recommenders and every UnlockType value.
	/// </summary>
	private static MonsterTeamScheme createTestData()
	{
		string token = System.Environment.MachineName;
		int randIdx = UnityEngine.Random.Range(0, 9999);

		MonsterTeamScheme teamInfo = MonsterTeamScheme.create(Core.Sandbox.createTestMonsterTeamInfo(randIdx, token));
		teamInfo._id = token;
		teamInfo.curEnergy = 5;
		teamInfo.lastUseEnergyTime = TimeUtil.GetCurrentTick();
		teamInfo.curRemodelPoint = 8;
		teamInfo.lastUseRemodelPointTime = TimeUtil.GetCurrentTick();
		teamInfo.level = 40;
		teamInfo.exp = 10;
		teamInfo.gold = 10000000;
		teamInfo.crystal = 10000;
		teamInfo.honorPoint = 100;
		teamInfo.clearCard = 10;

		teamInfo.avatar.monsterUid = teamInfo.monsters[0]._id;
		teamInfo.avatar.raceType = teamInfo.monsters[0].raceType;
		teamInfo.avatar.roleType = teamInfo.monsters[0].roleType;
		teamInfo.avatar.grade = teamInfo.monsters[0].grade;

		// Init Tactics List

		for(int i=0 ; i<1 ; i++)
		{
			// With the loop running once, this adds tacticsUid 1 to an empty list; uids 99 and 50
			// follow.
			var tacticsInfo = new TeamTacticsInfo(){tacticsUid=teamInfo.tacticsList.Count+1};
			teamInfo.tacticsList.Add(tacticsInfo);
		}

		// Set for testing.

		var tacticsInfo99 = new TeamTacticsInfo(){tacticsUid=99};
		teamInfo.tacticsList.Add(tacticsInfo99);

		var t50 = new TeamTacticsInfo(){tacticsUid=50};
		teamInfo.tacticsList.Add(t50);

		foreach ( MonsterRaceInfo monsterRaceInfo in BalanceManager.getMonsterParameter().raceInfoMap.Values )
		{
			if ( !monsterRaceInfo.collectable && !monsterRaceInfo.isOffering )
				continue;

			if (MonsterRaceTypeUtil.IsWildMob(monsterRaceInfo.type))
				continue;

			if ( monsterRaceInfo.grade < 5)
				continue;

			// Each Sandbox monster has its race, role and grade overwritten from the table entry,
			// and teamName set to the team id.
			MonsterInfo monster = Core.Sandbox.testGotchaMonster(1);
			monster.raceType = monsterRaceInfo.type;
			monster.roleType = monsterRaceInfo.roleType;
			monster.grade = monsterRaceInfo.grade;
			monster.teamName = teamInfo._id;
			teamInfo.monsters.Add(monster);
		}

		// Add offering monster.
		for (int i = 0; i < 3; ++i)
		{
			MonsterInfo monster = Core.Sandbox.testGotchaMonster(1);
			// Three fixed monsters with race 0, role 10 and grade 3.
			monster.raceType = 0;
			monster.roleType = 10;
			monster.grade = 3;
			monster.teamName = teamInfo._id;
			teamInfo.monsters.Add(monster);
		}

		foreach ( MonsterRaceInfo monsterRaceInfo in BalanceManager.getMonsterParameter().raceInfoMap.Values )
		{
			if ( !monsterRaceInfo.collectable && !monsterRaceInfo.isOffering )
				continue;

			if (MonsterRaceTypeUtil.IsWildMob(monsterRaceInfo.type))
				continue;

			MonsterInfo monster = Core.Sandbox.testGotchaMonster(1);
			monster.raceType = monsterRaceInfo.type;
			monster.roleType = monsterRaceInfo.roleType;
			monster.grade = monsterRaceInfo.grade;
			monster.teamName = teamInfo._id;
			teamInfo.monsters.Add(monster);
		}

		// Offering races are pinned to level 1. The others get their grade's max level and a
		// random level, where the int overload of Random.Range excludes the upper bound: a max of
		// 60 gives a level from 15 to 59. applyAndCalcAll runs after the levels change.
		foreach (var monster in teamInfo.monsters)
		{
			if (MonsterRaceTypeUtil.IsOfferingMob(monster.raceType))
			{
				monster.maxLevel = monster.level = 1;
			}
			else
			{
				monster.maxLevel = BalanceManager.getMonsterParameter().getMaxMonsterLevel(monster.grade);
				monster.level = UnityEngine.Random.Range(15, monster.maxLevel);
			}
			monster.strengthenLevel = 0;
			monster.strengthenFailExp = 0;
			monster.applyAndCalcAll();
		}

		//Add all completed stage.
		
		foreach ( StageInfo stageInfo in BalanceManager.getStageTable().stageMap.Values )
		{
			// lastClearedLevelIdx is the last index, so a stage with 5 levels gets 4, and every
			// level gets rank 3, because Random.Range(3,3) returns its minimum when both bounds
			// are equal.
			StageSchema stageSchema = teamInfo.findStage(stageInfo.stageId);
			stageSchema.lastClearedLevelIdx = stageInfo.levels.Count - 1;
			
			for ( int i=0; i<stageInfo.levels.Count; ++i )
			{
				stageSchema.ranks.Add(UnityEngine.Random.Range(3,3));	
			}
		}

		// Add items to inventory
		teamInfo.inventory.Add(createTestItem(26000, 50, -1));
		teamInfo.inventory.Add(createTestItem(26001, 50, -1));
		teamInfo.inventory.Add(createTestItem(26002, 50, -1));
		teamInfo.inventory.Add(createTestItem(26200, 50, -1));
		teamInfo.inventory.Add(createTestItem(26201, 50, -1));
		teamInfo.inventory.Add(createTestItem(26202, 50, -1));
		teamInfo.inventory.Add(createTestItem(26600, 50, -1));
		teamInfo.inventory.Add(createTestItem(26601, 50, -1));
		teamInfo.inventory.Add(createTestItem(26602, 50, -1));
		teamInfo.inventory.Add(createTestItem(28000, 50, -1));
		teamInfo.inventory.Add(createTestItem(28001, 50, -1));
		teamInfo.inventory.Add(createTestItem(28002, 50, -1));
		
		teamInfo.inventory.Add(createTestItem(1002103, 300));
		teamInfo.inventory.Add(createTestItem(1101902, 5));

		// These items get a random seed from 100 to 999, not the -1 used above.
		teamInfo.inventory.Add(createTestItem(40000, 1, UnityEngine.Random.Range(100, 1000)));
		teamInfo.inventory.Add(createTestItem(40001, 1, UnityEngine.Random.Range(100, 1000)));
		teamInfo.inventory.Add(createTestItem(40002, 1, UnityEngine.Random.Range(100, 1000)));
		teamInfo.inventory.Add(createTestItem(40003, 1, UnityEngine.Random.Range(100, 1000)));
		teamInfo.inventory.Add(createTestItem(40100, 1, UnityEngine.Random.Range(100, 1000)));
		teamInfo.inventory.Add(createTestItem(40101, 1, UnityEngine.Random.Range(100, 1000)));
		teamInfo.inventory.Add(createTestItem(40102, 1, UnityEngine.Random.Range(100, 1000)));
		teamInfo.inventory.Add(createTestItem(40103, 1, UnityEngine.Random.Range(100, 1000)));
		teamInfo.inventory.Add(createTestItem(40200, 1, UnityEngine.Random.Range(100, 1000)));

		// Mix(enhance)
		teamInfo.inventory.Add(createTestItem(50000, 10));
		teamInfo.inventory.Add(createTestItem(50001, 10));
		teamInfo.inventory.Add(createTestItem(50002, 10));
		teamInfo.inventory.Add(createTestItem(50003, 10));

		// Achievement
		teamInfo.dailyQuest.Add(new AchievementSchema(){ achievementId = 2001000, result = -98 });

		// Recommender List
		for (int i=0; i<6; ++i)
		{
			teamInfo.recommenderList.Add(new RecommenderDBSchema()
			{
				name = "Hello" + i,
				level = i+1,
			});
		}

		// Achievement
		teamInfo.achievement.Add(new AchievementSchema(){ achievementId = 40000, result = -99 });
		teamInfo.achievement.Add(new AchievementSchema(){ achievementId = 40301, result = 2 });

		foreach ( int unlock in Enum.GetValues(typeof(UnlockType)) )
		{
			teamInfo.unlock.Add(unlock);
		}

		return teamInfo;
	}

	#endregion

	#region Mono Methods

	void Awake ()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start ()
	{
		// Starts the one-second refresh loop once the component is enabled.
		StartCoroutine( Advance() );
	}

	/// <summary>
	/// Logout (disconnect and return to login SCENE)
	/// </summary>
	public void Logout ()
	{
		teamInfo = null;
		OfflineMode = true;
		PacketCount = 0;

		AchievementNotifer.Instance.Destroy();
		CampManager.Destroy();
		GameEventManager.Instance.Logout();
		ChatClient.Instance.Logout();
		GameClient.Instance.Logout();
		LocalSaveData.ClearWorldMapCursor();

		SceneLoader.Instance.Load(SceneType.Login);
	}

	/// <summary>
	/// Loops for as long as Unity keeps the coroutine running; both recharges are applied before
	/// InfoBar redraws, so the bar shows the updated values.
	/// </summary>
	private IEnumerator Advance()
	{
		while (true)
		{
			UpdateEnergy();
			UpdateRemodelPoint();
			InfoBar.Refresh();

			yield return new WaitForSeconds(1f);
		}
	}
	
	/// <summary>
	/// Grants one energy per whole recharge interval elapsed since lastUseEnergyTime, and only
	/// while below the maximum. For example, interval 300, elapsed 700, energy 3 of 10: gains is 2,
	/// energy becomes 5 and lastUseEnergyTime moves to now minus 100. The remainder is kept, so
	/// partial progress toward the next point is not lost. When the cap is reached, the time is
	/// left untouched. rechargeEnergyTime must be nonzero, since it divides.
	/// </summary>
	public void UpdateEnergy()
	{
		if (BalanceManager.isLoaded == false) return;
		if (teamInfo == null) return;
		long rechargeEnergyInterval = BalanceManager.getTeamParameter().rechargeEnergyTime;
		int maxEnergy = teamInfo.getMaxEnergy();

		if ( teamInfo.curEnergy < maxEnergy)
		{
			long currentTick = TimeUtil.GetCurrentServerTick();
			long lastUsedTick = Session.Instance.teamInfo.lastUseEnergyTime;
			long diff = currentTick - lastUsedTick;
			long gains = diff / rechargeEnergyInterval;
			
			if(gains > 0)
			{
				teamInfo.curEnergy +=  (int)gains;
				if(teamInfo.curEnergy >= maxEnergy)
				{
					teamInfo.curEnergy = maxEnergy;
				}
				else
				{
					long leftTime = diff - (gains*rechargeEnergyInterval);
					leftTime = System.Math.Max(0L, leftTime);
					
					teamInfo.lastUseEnergyTime = currentTick - leftTime;
				}
			}
		}
	}

	/// <summary>
	/// Time until the next point: the interval minus the elapsed remainder. With interval 300 and
	/// elapsed 700 it returns 200; an elapsed exact multiple returns the full 300. Returns 0 when
	/// energy is full, no team is loaded or balance data is missing.
	/// </summary>
	public long GetRemainedEnergyTime()
	{
		if (teamInfo == null) return 0;
		if (BalanceManager.isLoaded == false) return 0;

		long rechargeEnergyInterval = BalanceManager.getTeamParameter().rechargeEnergyTime;
		int maxEnergy = teamInfo.getMaxEnergy();

		if (teamInfo.curEnergy >= maxEnergy)
		{
			return 0;
		}
		
		long currentTick = TimeUtil.GetCurrentServerTick();
		long lastUsedTick = Session.Instance.teamInfo.lastUseEnergyTime;
		long diff = currentTick - lastUsedTick;

		long remainedTime = rechargeEnergyInterval - (diff%rechargeEnergyInterval);
		return remainedTime;
	}

	/// <summary>
	/// Same recharge rule as UpdateEnergy, applied to remodel points with their own interval,
	/// maximum and last-use time.
	/// </summary>
	public void UpdateRemodelPoint()
	{
		if (BalanceManager.isLoaded == false) return;
		if (teamInfo == null) return;
		long rechargeRemodelPointInterval = BalanceManager.getTeamParameter().rechargeRemodelPointTime;
		int maxRemodelPoint = teamInfo.getMaxRemodelPoint();

		if ( teamInfo.curRemodelPoint < maxRemodelPoint)
		{
			long currentTick = TimeUtil.GetCurrentServerTick();
			long lastUsedTick = Session.Instance.teamInfo.lastUseRemodelPointTime;
			long diff = currentTick - lastUsedTick;
			long gains = diff / rechargeRemodelPointInterval;
			
			if(gains > 0)
			{
				teamInfo.curRemodelPoint +=  (int)gains;
				if(teamInfo.curRemodelPoint >= maxRemodelPoint)
				{
					teamInfo.curRemodelPoint = maxRemodelPoint;
				}
				else
				{
					long leftTime = diff - (gains*rechargeRemodelPointInterval);
					leftTime = System.Math.Max(0L, leftTime);
					
					teamInfo.lastUseRemodelPointTime = currentTick - leftTime;
				}
			}
		}
	}

	/// <summary>
	/// Same countdown as GetRemainedEnergyTime, using the remodel point interval and last-use time.
	/// </summary>
	public long GetRemainedRemodelPointTime()
	{
		if (teamInfo == null) return 0;
		if (BalanceManager.isLoaded == false) return 0;

		long rechargeRemodelPointInterval = BalanceManager.getTeamParameter().rechargeRemodelPointTime;
		int maxRemodelPoint = teamInfo.getMaxRemodelPoint();

		if (teamInfo.curRemodelPoint >= maxRemodelPoint)
		{
			return 0;
		}
		
		long currentTick = TimeUtil.GetCurrentServerTick();
		long lastUsedTick = Session.Instance.teamInfo.lastUseRemodelPointTime;
		long diff = currentTick - lastUsedTick;

		long remainedTime = rechargeRemodelPointInterval - (diff%rechargeRemodelPointInterval);
		return remainedTime;
	}

	/// <summary>
	/// Upserts by achievementId: the first existing entry with that id takes the new result, and
	/// otherwise a copy is appended. The list argument and teamInfo must both be non-null.
	/// </summary>
	public void ApplyUpdatedAchievements(List<AchievementSchema> updatedAchievements)
	{
		foreach (AchievementSchema updatedAchv in updatedAchievements)
		{
			bool isNewAchv = true;
			foreach (AchievementSchema achieved in teamInfo.achievement)
			{
				if (achieved.achievementId == updatedAchv.achievementId)
				{
					isNewAchv = false;
					achieved.result = updatedAchv.result;
					break;
				}
			}
			
			if (isNewAchv)
			{
				AchievementSchema achievementSchema = new AchievementSchema()
				{
					achievementId = updatedAchv.achievementId,
					result = updatedAchv.result
				};
				
				teamInfo.achievement.Add(achievementSchema);
			}
		}
	}
	
	/// <summary>
	/// Same upsert as for achievements, applied to the daily quest list.
	/// </summary>
	public void ApplyUpdatedDailyQuests(List<AchievementSchema> updatedDailyQuests)
	{
		foreach (AchievementSchema dailyQuest in updatedDailyQuests)
		{
			bool isFoundQuest = false;
			foreach (AchievementSchema curQuest in teamInfo.dailyQuest)
			{
				if (curQuest.achievementId == dailyQuest.achievementId)
				{
					isFoundQuest = true;
					curQuest.result = dailyQuest.result;
					break;
				}
			}
			
			if (isFoundQuest == false)
			{
				AchievementSchema achievementSchema = new AchievementSchema()
				{
					achievementId = dailyQuest.achievementId,
					result = dailyQuest.result
				};
				
				teamInfo.dailyQuest.Add(achievementSchema);
			}
		}
	}
	

	/// <summary>
	/// A null argument leaves the current list unchanged; otherwise the list is replaced by the
	/// same recommender objects passed in.
	/// </summary>
	public void UpdateRecommenderList(List<RecommenderDBSchema> recommenders)
	{
		if (recommenders == null) return;
		
		teamInfo.recommenderList.Clear();
		
		foreach (RecommenderDBSchema recommender in recommenders)
		{
			teamInfo.recommenderList.Add(recommender);
		}
	}

	/// <summary>
	/// Stage 보상 결과 갱신.
	/// </summary>
	public void applyBattleReward(Reward.RewardInfo info)
	{
		if (info == null) return;

		//1. TeamExp
		//////////////////////////////////////////////////
		if (info.teamExp.newLevel > 0)
		{
			teamInfo.level = info.teamExp.newLevel;
			teamInfo.exp = info.teamExp.newExp;
		}

		//2. gold, crystal
		//////////////////////////////////////////////////
		teamInfo.gold += info.gold;
		teamInfo.crystal += info.crystal;

		// 에너지 상한도 늘어났을 경우, 올려준다.
		if (info.teamExp.isLevelUp)
		{
			int maxEnergy = Instance.teamInfo.getMaxEnergy();
			if (maxEnergy > teamInfo.curEnergy)
				teamInfo.curEnergy = maxEnergy;
		}


		//3. heroExp
		//////////////////////////////////////////////////
		foreach (Reward.ExpInfo expInfo in info.monsterExps)
		{
			MonsterInfo curInfo = teamInfo.findMonster(expInfo.monsterUid);
			if (curInfo == null)
			{
				Logger.Log(string.Format ("No proxy Found. uid:{0}", expInfo.monsterUid));
				continue;
			}
			curInfo.level = expInfo.newLevel;
			curInfo.exp = expInfo.newExp;
		}

		//4.4. achievement
		//////////////////////////////////////////////////
		ApplyUpdatedAchievements(info.updatedAchievements);
		ApplyUpdatedDailyQuests(info.updatedDailyQuests);

		teamInfo.refresh();
		InfoBar.Refresh();
	}
	
	/// <summary>
	/// Incoming items carry absolute counts. An unknown uid is appended as the same object and
	/// returned as is. A known uid returns a new copy holding only the change, then the stored
	/// count is overwritten. For example, stored 5 and incoming 8 returns 3 and stores 8, so the
	/// difference must be taken before the overwrite. A null argument returns null.
	/// </summary>
	public List<ItemSchema> applyItemRewards(IEnumerable<Core.ItemSchema> addedItems)
	{
		if (addedItems == null) return null;

		List<Core.ItemSchema> newItems = new List<ItemSchema>();

		foreach (var item in addedItems)
		{
			Core.ItemSchema invenItem = teamInfo.findItem(item.itemUid);
			if (invenItem == null)
			{
				teamInfo.inventory.Add(item);
				newItems.Add(item);
			}
			else
			{
				newItems.Add(new Core.ItemSchema()
				             {
					itemUid=item.itemUid,
					itemType=item.itemType,
					randSeed=item.randSeed,
					numItems=item.numItems-invenItem.numItems //diff
				});
				invenItem.numItems = item.numItems;
			}
		}

		return newItems;
	}

	/// <summary>
	/// Every reward is generated from the same seed and only its race varies. The server uid
	/// replaces the generated id, and each id is appended to the caller's monsterIds list, which
	/// must be non-null.
	/// </summary>
	public void applyMonsterRewards(int seed, IEnumerable<MonsterReward> monsterRewards, List<string> monsterIds)
	{
		MonsterInfo monsterInfo;
		foreach (MonsterReward monsterReward in monsterRewards)
		{
			monsterInfo = Core.Sandbox.generateMonster(seed, monsterReward.raceType, -1);

			monsterInfo._id = monsterReward.uid;
			monsterInfo.isNew = true;

			teamInfo.addMonster(monsterInfo, true);

			monsterIds.Add(monsterInfo._id);
		}
	}

	/// <summary>
	/// Only the first entry with this social id is checked. It blocks while less than
	/// inviteFriendIntervalTime has passed since reqDate, for example sent at 1000 with interval
	/// 500 blocks until 1500. Ids not in the list are always allowed.
	/// </summary>
	public bool canInviteFacebookFriend(string facebookId)
	{
		foreach (InviteSchema invitee in teamInfo.inviteList)
		{
			if (invitee.socialId == facebookId)
			{
				long current = TimeUtil.GetCurrentServerTick();
				long reqDate = invitee.reqDate;
				long interval = current - reqDate;
				
				if (interval < BalanceManager.getTeamParameter().inviteFriendIntervalTime)
					return false;
				
				break;
			}
		}
		return true;
	}
	
	/// <summary>
	/// With reAdd, the invite is appended under the id plus _RE, kept apart from the earlier entry.
	/// Without it, the first entry with the same id only gets the new reqDate, and the invite is
	/// appended only when no entry matches.
	/// </summary>
	public void UpdateInviteFacebookFriendReqDate(JsonData jsonData)
	{
		InviteSchema invitee = Serialize.deserializeFromJson<InviteSchema>(jsonData);
		
		bool isReAdd = jsonData.OptBool("reAdd", false);

		if (isReAdd == false)
		{
			foreach (InviteSchema user in teamInfo.inviteList)
			{
				if (user.socialId == invitee.socialId)
				{
					user.reqDate = invitee.reqDate;
					return;
				}
			}

			// new friend
		}
		else
		{
			invitee.socialId += "_RE";
		}

		teamInfo.inviteList.Add(invitee);
	}

    /// <summary>
    /// outCurrentDay is the reward day to show; -1 marks no valid day. Teams below level 4 get
    /// nothing. A zero counter starts at day 1. Otherwise, whole elapsed days since the last reward
    /// decide: two or more restart at day 1, one advances the counter and wraps past the table's
    /// maximum to 1, and zero returns the current day without a reward.
    /// </summary>
    public bool ShouldGetDailyReward(out int outCurrentDay)
    {
		if (OfflineMode)
		{
			outCurrentDay = 1;
			return false;
		}

		if (Instance.teamInfo != null && Instance.teamInfo.level < 4)
		{
			outCurrentDay = -1;
			return false;
		}
		
        int maxDailyReward = BalanceManager.getDailyRewardTable().getMaxDailyReward();

        // No daily reward.
        if (teamInfo.dailyRewardCounter == 0)
        {
            outCurrentDay = 1;
            return true;
        }

        long currentTick = TimeUtil.GetCurrentTick();
        long lastDailyRewardTick = TimeUtil.ConvertServerTickToLocalTick(teamInfo.lastDailyRewardDate);
        long diff = currentTick - lastDailyRewardTick;
        // Integer division truncates toward zero, so 47 elapsed hours count as 1 day and a small
        // negative gap counts as 0.
        long diffDayCount = diff / TimeUtil.kDayToMillisec;

        // The check comes after the subtraction but before diffDayCount is used, so a converted
        // tick of zero gives -1 and false.
        if (lastDailyRewardTick == 0) // Invalid data.
        {
            outCurrentDay = -1;
            return false;
        }

        // diffDay >= 2 : missed last daily quest. start over.
        if (diffDayCount > 1)
        {
            outCurrentDay = 1;
            return true;
        }

        // diffDay == 1 : get next daily reward.
        if (diffDayCount == 1)
        {
            // For example, with a maximum of 7, counter 3 gives day 4 and counter 7 gives day 1.
            outCurrentDay = teamInfo.dailyRewardCounter + 1;
            if (outCurrentDay > maxDailyReward) // roll over
                outCurrentDay = 1;
            return true;
        }

        // diffDay == 0 : already got today's reward.
        if (diffDayCount == 0)
        {
            outCurrentDay = teamInfo.dailyRewardCounter;
            return false;
        }

        // Reached only when diffDayCount is negative, which means the last reward tick is at least
        // one day after the current local tick.
        outCurrentDay = -1;
        return false;
    }

    /// <summary>
    /// Both keys are required: the direct casts throw when either is missing or has another type.
    /// </summary>
    public void UpdateDailyRewardInfoFromJson(JsonData json)
    {
        long newLastDailyRewardDate = (long)json["newLastDailyRewardDate"];
        int newDailyRewardCounter = (int)json["newDailyRewardCounter"];

        teamInfo.lastDailyRewardDate = newLastDailyRewardDate;
        teamInfo.dailyRewardCounter = newDailyRewardCounter;
    }
    
    /// <summary>
    /// Each group is applied only when its leading key is present, and the values replace the
    /// team's fields rather than adding to them. A present fast-boost expire time requires its rate
    /// and type keys too, or the cast throws. Mail, when present, is deserialized, appended and
    /// then re-sorted by time.
    /// </summary>
    public void ApplyGiftRewardFromJson(JsonData json)
    {
		if (json.Contains("newEnergy"))
		{
			int newEnergy = (int)json["newEnergy"];
			long newLastUseEnergyTime = (long)json["newLastUseEnergyTime"];
			teamInfo.curEnergy = newEnergy;
			teamInfo.lastUseEnergyTime = newLastUseEnergyTime;
		}
		
		if (json.Contains("newHonorPoint"))
		{
			int newHonorPoint = (int)json["newHonorPoint"];
			teamInfo.honorPoint = newHonorPoint;
		}
		
		if (json.Contains("newGold"))
		{
			int newGold = (int)json["newGold"];
			teamInfo.gold = newGold;
		}
		
		if (json.Contains("newCrystal"))
		{
			int newCrystal = (int)json["newCrystal"];
			teamInfo.crystal = newCrystal;
		}
		
		if (json.Contains("newClearCard"))
		{
			int newClearCard = (int)json["newClearCard"];
			teamInfo.clearCard = newClearCard;
		}
		
		if (json.Contains("newColoCoin"))
		{
			int newColoCoin = (int)json["newColoCoin"];
			teamInfo.coloCoin = newColoCoin;
		}
		
		if (json.Contains("newSurvCoin"))
		{
			int newSurvCoin = (int)json["newSurvCoin"];
			teamInfo.survCoin = newSurvCoin;
		}
		
		if (json.Contains("newGuildCoin"))
		{
			int newGuildCoin = (int)json["newGuildCoin"];
			teamInfo.guildCoin = newGuildCoin;
		}
		
		if (json.Contains("newClearCard"))
		{
			int newClearCard = (int)json["newClearCard"];
			teamInfo.clearCard = newClearCard;
		}
		
		if (json.Contains("newFastPlayExpireTime"))
		{
			long newFastPlayExpireTime = (long)json["newFastPlayExpireTime"];
			teamInfo.fastPlayExpireTime = newFastPlayExpireTime;
		}
		
		if (json.Contains("newFastGoldExpireTime"))
		{	
			long newFastGoldExpireTime = (long)json["newFastGoldExpireTime"];
			int newFastGoldRate = (int)json["newFastGoldRate"];
			int newFastGoldType = (int)json["newFastGoldType"];
			
			teamInfo.fastGoldExpireTime = newFastGoldExpireTime;
			teamInfo.fastGoldRate = newFastGoldRate;
			teamInfo.fastGoldType = newFastGoldType;
		}
		
		if (json.Contains("newFastMExpExpireTime"))
		{
			long newFastMExpExpireTime = (long)json["newFastMExpExpireTime"];
			int newFastMExpRate = (int)json["newFastMExpRate"];
			int newFastMExpType = (int)json["newFastMExpType"];
			
			teamInfo.fastMExpExpireTime = newFastMExpExpireTime;
			teamInfo.fastMExpRate = newFastMExpRate;
			teamInfo.fastMExpType = newFastMExpType;
		}
		
		if (json.Contains("newFastMDropExpireTime"))
		{
			long newFastMDropExpireTime = (long)json["newFastMDropExpireTime"];
			int newFastMDropRate = (int)json["newFastMDropRate"];
			int newFastMDropType = (int)json["newFastMDropType"];
			
			teamInfo.fastMDropExpireTime = newFastMDropExpireTime;
			teamInfo.fastMDropRate = newFastMDropRate;
			teamInfo.fastMDropType = newFastMDropType;
		}

	    var newMail = json.Contains("newMail") ? json["newMail"] : null;
        MailSchema newMailSchema = null;
	    if (newMail != null)
        	newMailSchema = Serialize.deserializeFromJson<MailSchema>(newMail);
	    if (newMailSchema != null)
	    {
            teamInfo.mailList.Add(newMailSchema);
            teamInfo.sortMailByTime();
        }
	}

    public bool CanUseFastPlay
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Because the list is emptied first, the upsert adds each quest once; duplicates in the input
    /// collapse to one entry holding the last result.
    /// </summary>
    public void SetDailyQuest(List<AchievementSchema> quests)
    {
        teamInfo.dailyQuest.Clear();
        ApplyUpdatedDailyQuests(quests);
    }

	#endregion

}
