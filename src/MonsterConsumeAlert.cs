/*
 * Controls whether a monster may be used up as a material. PreCheck refuses the monster set on the
 * team avatar, and refuses locked monsters while offering to unlock them. AskConsume checks the
 * monster's upgrades, gear, runes and team formations, and shows a confirmation that lists
 * whichever apply. On OK it removes the monster from its formations, then unequips its runes, and
 * only then reports true. The server requests run one at a time in coroutines started on the
 * caller, and each step continues only from the previous step's success callback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using Core;
using UnityEngine;


public class MonsterConsumeAlert : MonoBehaviour
{
	public delegate void AskConsumeCallback(bool result);

	public delegate void CheckCallback();

	/// <summary>
	/// Returns true only when the monster can be consumed right away. For a locked monster it
	/// returns false at once, and the dialog and unlock request run afterwards, so a successful
	/// unlock only clears the flag for a later call.
	/// </summary>
	public static bool PreCheck(MonoBehaviour caller, MonsterInfo monster)
	{
		// 排除出戦中的怪兽
		if (monster._id == Session.Instance.teamInfo.avatar.monsterUid) {
			string message = Localizer.LT("code.monsterconsumealert.cs.1");
			NoticeWindow.Show(message, NoticeWindow.NoticeType.Error);
			return false;
		}

		// 排除锁住的怪兽
		if (monster.isLocked) {
			string message = Localizer.LT("code.monsterconsumealert.cs.2");
			MessageWindow.Show(message, delegate (MessageWindowResultType result) {
				if (result == MessageWindowResultType.OK) {
					GameClient.Instance.LockMonster(monster._id, false, delegate (ResponseType type, LitJson.JsonData data) {
						if (type == ResponseType.OK) {
							monster.isLocked = false;
							NoticeWindow.Show(Localizer.LT("code.monsterconsumealert.cs.3"), NoticeWindow.NoticeType.Info);
							return true;
						} else {
							return false;
						}
					});
				}
			});
			return false;
		}

		return true;
	}

	// 检查怪兽强化值, 转生値, 进化値, 有无装备, 有无额外技能, 有无符文, 有无当前编成
	public static void AskConsume(MonoBehaviour caller, MonsterInfo monster, string msg, AskConsumeCallback callback)
	{
		bool isRemodel = monster.remodelLevel > 0;
		MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(monster.raceType);
		// Rebirth means the monster's grade is above its race's base grade. For example, race
		// grade 3 with monster grade 4 gives true, and equal grades give false.
		bool isRebirth = monster.grade > raceInfo.grade;
		bool isEvolved = monster.promotionGrade > 0;
		bool hasEquipment = (monster.equipWeapon.itemType != -1) || (monster.equipArmor.itemType != -1) || (monster.equipAcc.itemType != -1);
		bool hasExSkill = monster.exSkills.Count > 0;
		bool hasRune = (monster.runeA != null && monster.runeA.itemType != -1) || (monster.runeB != null && monster.runeB.itemType != -1) || (monster.runeC != null && monster.runeC.itemType != -1);
		bool isInTactics = Session.Instance.teamInfo.isInTactics(monster._id);

		// 如果都不是
		if (!isRemodel && !isRebirth && !isEvolved && !hasEquipment && !hasExSkill && !hasRune && !isInTactics) {
			callback(true);
			return;
		}

		{
			// This check is reached only when some flag above is set. A monster in colosseum
			// tactics is refused with callback(false) instead of being removed the way regular
			// tactics are below.
			bool isInColosseumTactics = Session.Instance.teamInfo.isInColosseumTactics(monster._id);
			if ( isInColosseumTactics ) {
				NoticeWindow.Show(Localizer.LT("code.monsterconsumealert.cs.13"), NoticeWindow.NoticeType.Error);
				callback(false);
				return;
			}
		}

		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("LV.{0} {1}", monster.level, MonsterDescTool.BuildRaceName(monster.raceType, false));
		if (monster.remodelLevel > 0) {
			sb.AppendFormat(" [00FF00]+{0}[-]", monster.remodelLevel);
		}
		
		const string COMMA = ", ";
		
		List<string> attrList = new List<string>();
		if (isRemodel) {
			attrList.Add(Localizer.LT("code.monsterconsumealert.cs.4"));
		}
		if (isRebirth) {
			attrList.Add(Localizer.LT("code.monsterconsumealert.cs.5"));
		}
		if (isEvolved) {
			attrList.Add(Localizer.LT("code.monsterconsumealert.cs.6"));
		}
		if (hasEquipment) {
			attrList.Add(Localizer.LT("code.monsterconsumealert.cs.7"));
		}
		if (hasExSkill) {
			attrList.Add(Localizer.LT("code.monsterconsumealert.cs.8"));
		}
		if (hasRune) {
			attrList.Add(Localizer.LT("code.monsterconsumealert.cs.9"));
		}
		if (isInTactics) {
			attrList.Add(Localizer.LT("code.monsterconsumealert.cs.10"));
		}
		
		// The body is a header line, then the flag labels joined by commas inside green color
		// markup (two flags give "[00FF00]A, B[-]"), then an extra line when runes are equipped, a
		// blank line and the caller's msg.
		StringBuilder sb2 = new StringBuilder();
		sb2.AppendLine(Localizer.LT("code.monsterconsumealert.cs.11"));
		sb2.Append("[00FF00]");
		for (int i = 0; i < attrList.Count; ++i) {
			if (i > 0) sb2.Append(COMMA);
			sb2.Append(attrList[i]);
		}
		sb2.Append("[-]");
		sb2.AppendLine();
		if (hasRune) {
			sb2.AppendLine(Localizer.LT("code.monsterconsumealert.cs.12"));
		}
		sb2.AppendLine();
		sb2.Append(msg);
		
		MessageWindow win = MessageWindow.Show(sb2.ToString(), delegate (MessageWindowResultType result) {
			if (result == MessageWindowResultType.OK) {
				// The pass flags are negated, so tactics removal is skipped when the monster is in
				// no tactics and rune removal is skipped when no rune is equipped. Runes start
				// only after tactics finish, and callback(true) runs only after both.
				RequestChangeTactics(caller, monster, !isInTactics, delegate () {
					RequestUnequipRunes(caller, monster, !hasRune, delegate () {
						callback(true);
					});
				});
			} else {
				callback(false);
			}
		});
		win.SetTitle(sb.ToString(), 0.7f);
	}

	private static void RequestChangeTactics(MonoBehaviour caller, MonsterInfo monster, bool passRequest, CheckCallback callback)
	{
		if (passRequest) {
			callback();
			return;
		}

		// 找出所有包含此怪的编成
		List<TeamTacticsInfo> listForRequest = new List<TeamTacticsInfo>();
		foreach (TeamTacticsInfo tacticsList in Session.Instance.teamInfo.tacticsList) {
			if (tacticsList.find(monster._id) != null) {
				listForRequest.Add(tacticsList);
			}
		}
		for (int i = 0; i < listForRequest.Count; ++i) {
			TeamTacticsInfo tactics = listForRequest[i];
			// The local formation is edited here, before any server request, and the coroutine
			// then sends each edited object.
			tactics.remove(monster._id);
			// 也要一并更新配置信息
			FormationGrid.ResetSetBuff(Session.Instance.teamInfo, tactics, null);
		}


		// The coroutine runs on caller, so it stops if that component is destroyed or its
		// GameObject is deactivated.
		caller.StartCoroutine(StartChangeTeamTacticList(listForRequest, callback));
	}

	/// <summary>
	/// Sends the changes one at a time. The wait and stop flags, captured by the response delegate,
	/// hold the loop until a reply arrives, and idx still names the current entry then, so callback
	/// fires only on the last success. A failure ends the coroutine without calling callback, and
	/// an empty list never calls it.
	/// </summary>
	public static IEnumerator StartChangeTeamTacticList(List<TeamTacticsInfo> list, CheckCallback callback)
	{
		int idx = 0;
		while(idx < list.Count) {
			bool wait = true;
			bool stop = false;
			GameClient.Instance.ChangeTeamTactics(
				list[idx],
				delegate(ResponseType type, LitJson.JsonData data) {
					if (type != ResponseType.OK) {
						stop = true;
						return false;
					} else {
						if(idx == list.Count-1){
							callback();	// 全部做完才調用 callback
						}
						wait = false;
						return true;
					}
				}
			);
			while (wait && !stop) {
				yield return null;
			}
			if(stop) yield break;
			++idx;
		}
	}

	private static void RequestUnequipRunes(MonoBehaviour caller, MonsterInfo monster, bool passRequest, CheckCallback callback)
	{
		if (passRequest) {
			callback();
			return;
		}

		// 找出要卸下的符石
		List<ItemSchema> listForRequest = new List<ItemSchema>();
		if (monster.runeA != null && monster.runeA.itemType != -1) {
			listForRequest.Add(monster.runeA);
		}
		if (monster.runeB != null && monster.runeB.itemType != -1) {
			listForRequest.Add(monster.runeB);
		}
		if (monster.runeC != null && monster.runeC.itemType != -1) {
			listForRequest.Add(monster.runeC);
		}

		// 開始一個一個卸下符石
		caller.StartCoroutine (StartUnequipRunes (listForRequest, monster, callback) );
	}

	/// <summary>
	/// Uses the same one-request-at-a-time pattern as StartChangeTeamTacticList, with the same
	/// rules for failure, empty lists and when callback fires.
	/// </summary>
	private static IEnumerator StartUnequipRunes(List<ItemSchema> list, MonsterInfo monster, CheckCallback callback)
	{
		int idx = 0;
		while(idx < list.Count){
			ItemSchema item = list[idx];
			bool wait = true;
			bool stop = false;
			GameClient.Instance.UnequipRune(item.itemType, monster._id,
				delegate(ResponseType type, LitJson.JsonData data) {
					if (type != ResponseType.OK) {
						stop = true;
						return false;
					} else {
						// On success the rune returns to the inventory, its slot is cleared
						// through the item's kind, and the monster's stats are recalculated.
						Session.Instance.teamInfo.inventory.Add(item);
						
						// 削除する
						ItemInfo info = BalanceManager.getItemTable().findItem(item.itemType);
						monster.setRuneWithItemKindType((ItemKindType)info.kindType, null);
						monster.applyAndCalcAll(MonsterInfoApplyAndCalcType.All);	// 更新能力值

						if(idx == list.Count-1){
							callback();	// 全部做完才調用 callback
						}
						wait = false;
						return true;
					}
				}
			);
			while (wait && !stop) {
				yield return null;
			}
			if(stop) yield break;
			++idx;
		}
	}
}
