/*
 * Fills the battle power, cost, member count and remaining change labels for whichever team
 * formationGrid shows. Invalidate picks the player or enemy team and passes it to
 * invalidateValues.
 */
using UnityEngine;
using LitJson;
using Core;

public class TeamTacticsInfoWidget : MonoBehaviour {

	public UILabel LabelBattlePower;
	public UILabel LabelCost;

	public UILabel LabelCombatantNo;

	private MonsterTeamInfo _teamInfo;
	private TeamTacticsInfo _tactics;

	public GameObject RemainedMemberChangeInfoRoot;
	public UILabel LabelRemainedMemberChangeNum;


	public void load(MonsterTeamInfo teamInfo, TeamTacticsInfo tactics) {
		_teamInfo = teamInfo;
		_tactics = tactics;

		Invalidate();
	}

	public void Invalidate() {
		BattleSceneParam param = SceneParam.Find<BattleSceneParam>();
		if (param == null || TacticsScene.Instance.formationGrid.TeamShown == FormationGrid.ShownTeam.Player) {
			this.invalidateValues(_teamInfo, _tactics, false);
		} else {
			// enemy
			MonsterTeamInfo enemyTeamInfo = TacticsScene.Instance.formationGrid.EnemyTeam;
			if (enemyTeamInfo != null) {
				TeamTacticsInfo enemyTactics = enemyTeamInfo.tactics;
				this.invalidateValues(enemyTeamInfo, enemyTactics, true);
			} else {
				this.invalidateValues(null, null, true);
			}
		}
	}

	/*
	 * 各項目の値を設定する。
	 */
	private void invalidateValues(MonsterTeamInfo teamInfo, TeamTacticsInfo tactics, bool isEnemy) {
		// 値なし
		if( teamInfo == null || tactics == null ) {
			LabelBattlePower.text = "-";
			LabelCost.text = "-";
			LabelCombatantNo.text = "-";
			RemainedMemberChangeInfoRoot.SetActive(false);
			return;
		}
		
		int helperPower = 0;
		
		
		BattleSceneParam param = SceneParam.Find<BattleSceneParam>();
		// On the player side in battle, the power of living helpers is added to the total.
		if(param != null && isEnemy == false) {
			// バトル時はパッシブで加算後の値にする
			foreach(MonsterInfo helper in param.getMonsterHelper( (int)BattleScene.Instance.PlayerTeamIndex )) {
				if (BattleSceneParam.isDead(helper._id)) {
					continue;
				}
				
				helperPower += helper.getBattlePower();
			}
		}
		
		// 戦力
		TacticsSceneParam tacticsParam = SceneParam.Find<TacticsSceneParam>();
		// In ShiftMember mode only living members with a known MonsterInfo count. Without a
		// BattleSceneParam the total is 0 + 0 = "0".
		if(tacticsParam.EditMode == TacticsEditModeType.ShiftMember && isEnemy == false){
			// シュリンク編集モードなら編集中のではないほうの戦力
			int power = 0;
			if (param != null) {
				
				foreach(var pMonster in tactics.personal) {
					if (BattleSceneParam.isDead(pMonster.monsterUid)) {
						continue;
					}
					
					MonsterInfo monsterInfo = teamInfo.findMonster(pMonster.monsterUid);
					if (monsterInfo != null) {
						power += monsterInfo.getBattlePower();
					}
				}
			}
			
			int total = power + helperPower;
			LabelBattlePower.text = total.ToString();
		} else {
			int total = tactics.getBattlePower(teamInfo) + helperPower;
			LabelBattlePower.text = total.ToString();
		}
		
		
		// time cost
		if(isEnemy == false && teamInfo.tacticsMap.ContainsKey(tactics.tacticsUid)){
			int cost = tactics.getCost(teamInfo);
			int maxCost = teamInfo.getMaxCost();
			LabelCost.text = string.Format("{0}{1}/{2}", cost > maxCost? "[FF0000]":"", cost, maxCost);
		} else {
			LabelCost.text = "-";
		}
		
		// member number
		if(isEnemy == false) {
			int minNum	= Session.Instance.teamInfo.getMinNumMonstersInTactics(tactics.tacticsUid);
			int maxNum = Session.Instance.teamInfo.getMaxNumMonstersInTactics(tactics.tacticsUid);
			// Colosseum defense and raid override the session's bounds. For example, 4 members in
			// defense fall outside 1..3 and show as red "4/3".
			if (tactics.tacticsUid == FormationGrid.COLOSSEUM_DEF_TACTICS_UID) {
				minNum = 1;
				maxNum = 3;
			} else if(tactics.tacticsUid == FormationGrid.RAID_TACTICS_UID) {
				minNum = 0;
				maxNum = BattleManager.RAID_DISPLAYED_MEMBER_NUMBER;
			}
			
			int combatantNo = tactics.getCombatantNo();
			int B = maxNum;
			if(combatantNo > maxNum || combatantNo < minNum) {
				LabelCombatantNo.text = string.Format("[FF0000]{0}/{1}", combatantNo, B);
			} else {
				LabelCombatantNo.text = string.Format("{0}/{1}", combatantNo, B);
			}
		} else {
			// For the enemy only the count is shown, with no limit.
			int combatantNo = tactics.getCombatantNo();
			
			LabelCombatantNo.text = string.Format("{0}", combatantNo);

		}



		// 増員のために使用したシュリンク数(シナリオ支給分は除く)
		if (isEnemy == false && TacticsScene.Instance.formationGrid.ShouldCheckRemainedMemberChangeNum()) {
			RemainedMemberChangeInfoRoot.SetActive(true);

			// シュリンク総数の計算
			var num = TacticsScene.Instance.formationGrid.CalcRemainedMemberChangeNum();
			string colorString;
			if(num > 0) {
				colorString = ColorPack.GoodResultColorHex;
			} else {
				colorString = ColorPack.BadResultColorHex;
			}
			LabelRemainedMemberChangeNum.text = string.Format("[{0}]{1}" ,colorString, num.ToString());
		} else {
			RemainedMemberChangeInfoRoot.SetActive(false);
		}
	}


}
