/*
 * Holds world-map scene state: queued stage-unlock, stage-clear and level-unlock events, plus
 * search markers that say which stages to highlight for an item or a monster. Events are queued
 * with the Add methods and read or consumed with the Check methods, which
 * WorldMapWidget.CheckAndShowStageUnlockEffects calls with remove set to true. MarkStage scans the
 * balance stage table, ranks the stages that match and appends markers to MarkedStageIds.
 * HasMarkedItemForStageId, HasMarkedMonsterForStageId and GetMarkedStageIdToFocus read those
 * markers back.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldMapSceneParam : SceneParam {
	public bool ShowGuideToTheVictory = false;
	private List<int> _stageUnlockEvents = new List<int>();

	[System.Serializable]
	private struct LevelUnlockEvent
	{
		public int StageId;
		public int LevelIdx;
	}
	private List<LevelUnlockEvent> _levelUnlockEvents = new List<LevelUnlockEvent>();

	private List<int> _stageClearEvents = new List<int>();

	public enum MarkerType
	{
		Item,
		Monster
	}

	public class MarkerInfo
	{
		public MarkerType Type;
		public int Priority;
		public int StageId;
		public int Val;
	}
	public List<MarkerInfo> MarkedStageIds = new List<MarkerInfo>();

	public List<int> StageUnlockEvents {
		get {
			return _stageUnlockEvents;
		}
	}

	public void AddStageUnlockEvent(int stageId)
	{
		// Duplicates are kept, so a stage added twice needs two removing checks before it is gone.
		_stageUnlockEvents.Add(stageId);
	}

	public void AddStageClearEvent(int stageId)
	{
		_stageClearEvents.Add(stageId);
	}

	public void AddLevelUnlockEvent(int stageId, int levelIdx)
	{
		LevelUnlockEvent info = new LevelUnlockEvent();
		info.StageId = stageId;
		info.LevelIdx = levelIdx;
		_levelUnlockEvents.Add(info);
	}

	/// <summary>
	/// Matches only the first entry equal to stageId; with remove it takes out that one entry. The
	/// return right after Remove means the loop never continues over the changed list.
	/// </summary>
	public bool CheckStageUnlockEvent(int stageId, bool remove)
	{
		foreach (var sid in _stageUnlockEvents) {
			if (sid != stageId)
				continue;

			if (remove) {
				_stageUnlockEvents.Remove(sid);
			}
			return true;
		}
		return false;
	}

	public bool CheckStageClearEvent(int stageId, bool remove)
	{
		foreach (var sid in _stageClearEvents) {
			if (sid != stageId)
				continue;

			if (remove) {
				_stageClearEvents.Remove(sid);
			}
			return true;
		}
		return false;
	}

	public bool CheckLevelUnlockEvent(int stageId, int levelIdx, bool remove)
	{
		foreach (var info in _levelUnlockEvents) {
			if (info.StageId != stageId || info.LevelIdx != levelIdx)
				continue;

			if (remove) {
				_levelUnlockEvents.Remove(info);
			}
			return true;
		}
		return false;
	}

	public bool HasStageUnlockEvents()
	{
		return _stageUnlockEvents.Count > 0;
	}

	/// <summary>
	/// Dungeon stages are left out of marking while the dungeon unlock is still locked.
	/// </summary>
	private bool DoesSkipMarkForStage(Core.StageInfo stageInfo)
	{
		if (UnlockHelper.IsLocked(Core.UnlockType.Dungeon) &&
			Core.StageID.IsDungeonStage(stageInfo.stageId)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns every stage with at least one level that matches val, with no lock or entry check.
	/// Item matches a reward itemType equal to val. Monster skips dungeon stages and matches a
	/// spawn mobType equal to val or, failing that, a reward itemType of val + 1000000; for
	/// example, val 205 also matches reward type 1000205. Reward entries of -1 are skipped.
	/// </summary>
	public List<Core.StageInfo> FindContainStageInfos(MarkerType type, int val)
	{
		var result = new List<Core.StageInfo>();
		var stageMap = Core.BalanceManager.getStageTable().stageMap.Values;
		foreach (var stageInfo in stageMap) {
			bool found = false;

			if (type == MarkerType.Monster && Core.StageID.IsDungeonStage(stageInfo.stageId)) {
				continue;
			}

			foreach (var levelInfo in stageInfo.levels) {
				if (type == MarkerType.Item) {
					foreach (var rewardInfo in levelInfo.reward.items) {
						if (rewardInfo.itemType == -1) {
							continue;
						}
						if (rewardInfo.itemType == val) {
							found = true;
							break;
						}
					}
				} else if (type == MarkerType.Monster) {
					foreach (var wave in levelInfo.waves) {
						foreach (var spawnUnit in wave.spawnUnits) {
							if (spawnUnit.mobType == val) {
								found = true;
								break;
							}
						}
						if (found) {
							break;
						}
					}
					if (found == false) {
						foreach (var rewardInfo in levelInfo.reward.items) {
							if (rewardInfo.itemType == -1) {
								continue;
							}
							if (rewardInfo.itemType == (val + 1000000)) {
								found = true;
								break;
							}
						}
					}
				}

				if (found) {
					break;
				}
			}

			if (found) {
				result.Add(stageInfo);
			}
		}

		return result;
	}

	public void MarkStage(MarkerType type, int val)
	{
		// The order widget only supplies GetSerachMarkerOrder ranks for the sorts below; its
		// object is destroyed at the end of this method.
		var resource = ResourceManager.LoadByPath("Ui/_Prefab/SearchMarkerOrderPrefab");
		var order = resource.GetComponent<SearchMarkerOrderWidget>();

		int group = -1, part = -1;
		// group and part are matched against reward item types as well as val; they start at -1,
		// and -1 rewards are skipped, so an unset value never matches.
		Core.ItemTypeUtil.GetBlueprintGroupOfBlueprint(val, out group, out part);

		var stageMap = Core.BalanceManager.getStageTable().stageMap.Values;
		var temp = new List<TempMarkInfo>();

		// First pass, over stages the team can enter; each stage adds at most one entry, from its
		// first level that matches.
		foreach (var stageInfo in stageMap) {
			if (DoesSkipMarkForStage(stageInfo) == true) {
				continue;
			}

			// get through the gate
			if (Session.Instance.teamInfo.canEnterLevel(stageInfo.stageId, 0) == false) {
				continue;
			}

			foreach (var levelInfo in stageInfo.levels) {
				bool found = false;

				if (type == MarkerType.Item) {
					foreach (var rewardInfo in levelInfo.reward.items) {
						if (rewardInfo.itemType == -1) {
							continue;
						}
						if (rewardInfo.itemType == val || rewardInfo.itemType == group || rewardInfo.itemType == part) {
							int priority = 0;
							// Priority: exact val is 0, part is 1, group is 2. part is tested
							// first, so a reward equal to both val and part gets 1.
							if (rewardInfo.itemType == part) {
								priority = 1;
							} else if (rewardInfo.itemType == group) {
								priority = 2;
							}
							temp.Add(new TempMarkInfo { priority = priority, stageId = stageInfo.stageId });
							found = true;
							break;
						}
					}
				} else if (type == MarkerType.Monster) {
					foreach (var wave in levelInfo.waves) {
						foreach (var spawnUnit in wave.spawnUnits) {
							if (spawnUnit.mobType == val) {
								temp.Add(new TempMarkInfo { stageId = stageInfo.stageId });
								found = true;
								break;
							}
						}
						if (found) {
							break;
						}
					}
				}

				if (found) {
					break;
				}
			}
		}

		int maxStageCount = 3;
		// Sorted by priority descending, then by order rank ascending.
		temp.Sort((TempMarkInfo a, TempMarkInfo b) => {
			if (a.priority != b.priority) {
				return b.priority - a.priority;
			}

			return order.GetSerachMarkerOrder(a.stageId) - order.GetSerachMarkerOrder(b.stageId);
		});

		// Second pass, run only when no enterable stage matched: it searches locked stages, keeps
		// just one stage below 100000, and reverses the order-rank tiebreak.
		if (temp.Count == 0) {
			foreach (var stageInfo in stageMap) {
				if (DoesSkipMarkForStage(stageInfo) == true) {
					continue;
				}

				// Locked stages only
				if (Session.Instance.teamInfo.canEnterLevel(stageInfo.stageId, 0) == true) {
					continue;
				}

				foreach (var levelInfo in stageInfo.levels) {
					bool found = false;

					if (type == MarkerType.Item) {
						foreach (var rewardInfo in levelInfo.reward.items) {
							if (rewardInfo.itemType == -1) {
								continue;
							}
							if (rewardInfo.itemType == val || rewardInfo.itemType == group || rewardInfo.itemType == part) {
								int priority = 0;
								if (rewardInfo.itemType == part) {
									priority = 1;
								} else if (rewardInfo.itemType == group) {
									priority = 2;
								}
								temp.Add(new TempMarkInfo { priority = priority, stageId = stageInfo.stageId });
								found = true;
								break;
							}
						}
					} else if (type == MarkerType.Monster) {
						foreach (var wave in levelInfo.waves) {
							foreach (var spawnUnit in wave.spawnUnits) {
								if (spawnUnit.mobType == val) {
									temp.Add(new TempMarkInfo { stageId = stageInfo.stageId });
									found = true;
									break;
								}
							}
							if (found) {
								break;
							}
						}
					}

					if (found) {
						break;
					}
				}
			}

			maxStageCount = 1;
			temp.Sort((TempMarkInfo a, TempMarkInfo b) => {
				if (a.priority != b.priority) {
					return b.priority - a.priority;
				}

				return order.GetSerachMarkerOrder(b.stageId) - order.GetSerachMarkerOrder(a.stageId);
			});
		}

		if (temp.Count >= 0) {
			// Walks temp from its end, so the tail entries are taken first. Ids below 100000 are
			// capped at maxStageCount, while ids of 100000 or more are always added. For example,
			// with temp [A p2, B p1, C p0, D p0] and a cap of 3, D, C and B are marked and A is
			// not.
			int i = temp.Count - 1;
			while (i >= 0) {
				var info = temp[i--];
				int stageId = info.stageId;
				int priority = info.priority;

				bool append = false;
				if (stageId < 100000) {
					if (maxStageCount > 0) {
						append = true;
						maxStageCount--;
					}
				} else {
					append = true;
				}

				if (append)
				{
					var markInfo = new MarkerInfo{
						Type = type,
						Priority = priority,
						StageId = stageId,
						Val = val
					};
					// MarkedStageIds is not cleared here, so repeated calls add to the earlier
					// markers; only the other overload clears them.
					MarkedStageIds.Add(markInfo);
				}
			}

			MarkedStageIds.Sort((MarkerInfo a, MarkerInfo b) => {
				if (a.Priority != b.Priority) {
					return b.Priority - a.Priority;
				}
				return order.GetSerachMarkerOrder(a.StageId) - order.GetSerachMarkerOrder(b.StageId);
			});
		}

		GameObject.Destroy(order.gameObject);
	}

	/// <summary>
	/// Replaces every marker with one marker of priority 1 for the given stage.
	/// </summary>
	public void MarkStage(int stageId, MarkerType type, int val)
	{
		ClearMarkedStages();

		var markInfo = new MarkerInfo{
			Type = type,
			Priority = 1,
			StageId = stageId,
			Val = val
		};
		MarkedStageIds.Add(markInfo);
	}

	public bool HasMarkedItemForStageId(int stageId, out int itemType)
	{
		// Only the first marker for the stage is checked. If that marker is a Monster, this
		// returns false even when an Item marker for the same stage comes later.
		var markInfo = MarkedStageIds.Find(info => {
			if (info.StageId == stageId) {
				return true;
			}
			return false;
		});

		if (markInfo != null && markInfo.Type == MarkerType.Item) {
			itemType = markInfo.Val;
			return true;
		}

		// -1 is the out value whenever no Item marker is found.
		itemType = -1;
		return false;
	}

	public bool HasMarkedMonsterForStageId(int stageId, out int monsterType)
	{
		var markInfo = MarkedStageIds.Find(info => {
			if (info.StageId == stageId) {
				return true;
			}
			return false;
		});

		if (markInfo != null && markInfo.Type == MarkerType.Monster) {
			monsterType = markInfo.Val;
			return true;
		}

		monsterType = -1;
		return false;
	}

	public void ClearMarkedStages()
	{
		MarkedStageIds.Clear();
	}

	/// <summary>
	/// Buckets markers by id: below 50000, 50000 to 99999, and 100000 or more. It returns the last
	/// marker of the first bucket that is not empty. For example, markers [120000, 30010, 30020]
	/// give 30020. It returns -1 when there are no markers.
	/// </summary>
	public int GetMarkedStageIdToFocus() {
		if (MarkedStageIds.Count == 0) {
			return -1;
		}

		var stages = new List<MarkerInfo>();
		var dungeons = new List<MarkerInfo>();
		var crashes = new List<MarkerInfo>();

		foreach (var marker in MarkedStageIds) {
			if (marker.StageId < 50000) {
				stages.Add (marker);
			} else if (marker.StageId < 100000) {
				dungeons.Add (marker);
			} else {
				crashes.Add (marker);
			}
		}

		// Stages > ( Dungeon and Crash )
		if (stages.Count > 0) {
			return stages[stages.Count - 1].StageId;
		}
		if (dungeons.Count > 0) {
			return dungeons[dungeons.Count - 1].StageId;
		}
		if (crashes.Count > 0) {
			return crashes[crashes.Count - 1].StageId;
		}
		return -1;
	}

	/// <summary>
	/// Candidate stage with its priority; Monster matches leave priority at 0.
	/// </summary>
	struct TempMarkInfo
	{
		public int priority;
		public int stageId;
	}
}
