/*
 * Draws formation icons on a grid of cells built from the Anchors children. CreateCells reads each
 * cell's coordinates from its anchor name. Invalidate(true) clears every icon and repopulates the
 * grid with either the player's monsters at their tactics positions plus battle helpers, or the
 * enemy team mirrored horizontally. Invalidate(false) only replays the put animation. When the
 * player's team is shown, OnAttachIcon writes each attached cell's coordinates back into the
 * grid's tactics or the helper's position, so repopulating also rewrites those positions. Most
 * paths read TacticsScene.Instance, so they need that scene to be loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core;
using LitJson;

public class CombatantListWidget: TacticsListWidgetBase
{
	/// <summary>
	/// Used to flip anchor Y values: y 0 becomes 6 and y 6 becomes 0.
	/// </summary>
	private const int MaxY = 6;

	public UnityEngine.Transform Anchors;
	public UnityEngine.Transform IconRoot;

	private MonsterTeamInfo _teamInfo = null;

	private TeamTacticsInfo _tactics;
	/// <summary>
	/// Appended to by CreateCells. FindCell and GetNearCell search it in insertion order.
	/// </summary>
	private readonly List<Cell> _cells = new List<Cell>();
	
	public List<Cell> Cells {
		get {
			return _cells;
		}
	}

	public void load(MonsterTeamInfo teamInfo, TeamTacticsInfo tactics)
	{
		_teamInfo = teamInfo;
		_tactics = tactics;
		Invalidate(true);
	}
	
	public override void Invalidate(bool all = false)
	{
		if (all)
		{
			Clear();
			
			BattleSceneParam battleParam = SceneParam.Find<BattleSceneParam>();
			// The player view is used outside battle or when the player team is toggled on.
			if (battleParam == null || TacticsScene.Instance.formationGrid.TeamShown == FormationGrid.ShownTeam.Player) {
				foreach (MonsterInfo monsterInfo in _teamInfo.monsters) {
					// ヘルパーモンスターの場合は表示しない
					if( battleParam != null && battleParam.isHelper(monsterInfo._id) == true ) {
						continue;
					}
					
					MonsterTacticsInfo it = _tactics.find(monsterInfo._id);
					// Monsters without a tactics entry are in the team but get no icon.
					if (it != null)
					{
						this.CreateIcon(monsterInfo, FindCell(it.posx, it.posy), false);
					}
				}

				this.LoadHelper();
			} else {
				// enemy
				MonsterTeamInfo enemyTeamInfo = TacticsScene.Instance.formationGrid.EnemyTeam;
				if (enemyTeamInfo != null) {
					TeamTacticsInfo enemyTactics = enemyTeamInfo.tactics;
					foreach(MonsterTacticsInfo it in enemyTactics.personal) {
						// Enemy columns are mirrored as 6 - posx. For example, posx 0 lands on
						// column 6 and posx 4 on column 2.
						CreateIcon(enemyTeamInfo.findMonster(it.monsterUid), FindCell(7 - it.posx - 1, it.posy), true);
					}
				}
			}
		}
		else
		{
			// 最後に動かしたモンスターの配置アニメーションを再生。
			foreach(FormationGridIcon icon in AttachedIcons) {
				if (TacticsScene.Instance.formationGrid.IsLastMovedMonster(icon.monsterInfo)) {
					icon.PlayPutAnimation();
				}
			}
		}
	}
	
	public void CreateCells() {
		foreach (Transform anchor in Anchors) {
			Cell cell = new Cell();
			// An anchor named "{3,2}" splits into "3" and "2", giving X = 3 and Y = |2 - 6| = 4. A
			// negative y is kept unchanged.
			string[] strs = anchor.gameObject.name.Split(",{}".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			cell.IsValid = true;
			cell.Anchor = anchor.gameObject;
			cell.AnchorPos = anchor.position;
			cell.X = Convert.ToInt32(strs[0]);
			int strsY = Convert.ToInt32(strs[1]);
			cell.Y = strsY >= 0 ? Mathf.Abs(strsY - MaxY) : strsY;
			_cells.Add(cell);
		}
	}
	
	/// <summary>
	/// Linear search that returns null when no cell has these coordinates.
	/// </summary>
	public Cell FindCell(int x, int y) {
		foreach (Cell cell in _cells) {
			if (cell.X == x && cell.Y == y) {
				return cell;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the cell whose anchor is closest to the icon's current position. On a tie the
	/// earlier cell wins, and a cell 99999 or more away is never chosen.
	/// </summary>
	private Cell GetNearCell(FormationGridIcon icon) {
		if (icon == null) {
			throw new ArgumentNullException("icon");
		}
		float distance = 99999;
		Cell nearCell = null;
		foreach (Cell cell in _cells) {
			float tempDistance = Vector3.Distance(cell.AnchorPos, icon.transform.position);
			if (tempDistance >= distance) {
				continue;
			}
			distance = tempDistance;
			nearCell = cell;
		}
		return nearCell;
	}
	
	public FormationGridIcon CreateIcon(MonsterInfo monsterInfo, Cell cell, bool isEnemy) {
		string prefabName = isEnemy ? "FormationEnemyIcon_Prefab" : "FormationIcon_Prefab";
		// Icons come from the shared prefab pool, and Clear returns them to it.
		GameObject go = GlobalPrefabPool.Instance.Get(prefabName);
		FormationGridIcon icon = go.GetComponent<FormationGridIcon>();
		icon.Init(monsterInfo);
		AttachIcon(icon, cell);
		return icon;
	}
	
	/// <summary>
	/// Does nothing outside battle. Helpers with a -1 coordinate are left off the grid. A helper
	/// whose slot is taken in _tactics is moved to an empty position, and that new position is
	/// stored with setHelperPosition. In a raid, the empty-position search also rejects cells held
	/// by other helpers. When no empty position is found, the helper gets no icon.
	/// </summary>
	public void LoadHelper() {
		BattleSceneParam battleParam = SceneParam.Find<BattleSceneParam>();
		if (battleParam == null) {
			return;
		}
		foreach(MonsterHelperInfo helper in battleParam.monsterHelperList) {
			// 空欄指定helperは隊列に加えない。
			if(helper.Tactics.posx == -1 || helper.Tactics.posy == -1) {
				continue;
			}
			
			// 同じ座標にいるとき
			if(_tactics.find(helper.Tactics.posx, helper.Tactics.posy) != null) {
				// 襲撃クエストの時は援助者は固定枠
				if(_tactics.tacticsUid == FormationGrid.RAID_TACTICS_UID) {
					int x = 0;
					int y = 0;
					// 該当する他のモンスター全部いなかったら
					if(TeamTacticsUtil.findEmptyPos(_tactics, ref x, ref y,
	                                                delegate(int _x, int _y) {
						foreach(MonsterHelperInfo checkHelper in BattleScene.Instance.param.monsterHelperList) {
							if(checkHelper.MonsterInfo._id != helper.MonsterInfo._id
							   && checkHelper.Tactics.posx == _x && checkHelper.Tactics.posy == _y) {
								return false;
							}
						}
						
						return true;
					}) == true ) {
						
						CreateIcon(helper.MonsterInfo, FindCell(x, y), false);
						battleParam.setHelperPosition(helper.MonsterInfo._id, x, y);
					}
				} else {
					int x = 0;
					int y = 0;
					if(TeamTacticsUtil.findEmptyPos(_tactics, ref x, ref y) == true) {

						CreateIcon(helper.MonsterInfo, FindCell(x, y), false);
						battleParam.setHelperPosition(helper.MonsterInfo._id, x, y);
					}
				}
			} else {
				// 指定枠が空いていたらそこへ。
				CreateIcon(helper.MonsterInfo, FindCell(helper.Tactics.posx, helper.Tactics.posy), false);
			}
		}
	}
	
	/// <summary>
	/// With MonsterRoleType.None, returns the first icon under IconRoot. Returns null when nothing
	/// matches.
	/// </summary>
	public FormationGridIcon FindIconByRole(MonsterRoleType role) {
		foreach (Transform icon in IconRoot.transform) {
			FormationGridIcon item = icon.GetComponent<FormationGridIcon>();
			if (item == null) {
				continue;
			}
			if (role == MonsterRoleType.None) {
				return item;
			}
			if (item.monsterInfo.roleType == (int)role) {
				return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// With MonsterBattleType.None, returns the first icon. Returns null when nothing matches.
	/// </summary>
	public FormationGridIcon FindIconByBattleType(MonsterBattleType battleType) {
		foreach (Transform icon in IconRoot.transform) {
			FormationGridIcon item = icon.GetComponent<FormationGridIcon>();
			if (item == null) {
				continue;
			}
			if (battleType == MonsterBattleType.None) {
				return item;
			}
			if (item.monsterInfo.getBattleType() == (int)battleType) {
				return item;
			}
		}
		return null;
	}
	
	public void Clear() {
		// Iterates over a copy, so the loop is unaffected if DetachIcon changes AttachedIcons.
		List<FormationGridIcon> iconList = new List<FormationGridIcon>(AttachedIcons);
		foreach (FormationGridIcon icon in iconList)
		{
			icon.DetachFromCell();
			DetachIcon(icon);
			GlobalPrefabPool.Instance.Pool(icon.gameObject);
		}
	}
	
	/// <summary>
	/// Returns null when the screen point misses this widget's collider. Otherwise it returns the
	/// cell nearest the icon's current position, not the pointer.
	/// </summary>
	public Cell CanMove(FormationGridIcon icon, Vector3 pos) {
		RaycastHit hitInfo;
		Ray ray = UICamera.mainCamera.ScreenPointToRay(pos);
		
		if (collider.Raycast(ray, out hitInfo, float.PositiveInfinity) == false)
		{
			return null;
		}
		Cell cell = GetNearCell(icon);
		if (cell == null)
		{
			return null;
		}

		return cell;
	}
	
	public void UpdateInfo(FormationInfoType type)
	{
		foreach (FormationGridIcon icon in AttachedIcons)
		{
			icon.UpdateInfo(type);
		}
	}
	
	protected override void OnAttachIcon(FormationGridIcon icon, Cell cell)
	{
		// Reparenting with unit scale and zero local position places the icon at IconRoot's origin
		// before AttachToCell.
		icon.transform.parent = IconRoot;
		icon.transform.localScale = UnityEngine.Vector3.one;
		icon.transform.localPosition = UnityEngine.Vector3.zero;
		icon.ResetAnimation();
		
		// 自軍表示のときだけ配置を更新する
		if(TacticsScene.Instance.formationGrid.TeamShown == FormationGrid.ShownTeam.Player) {
			// メイン
			if(!icon.isHelper) {
				TacticsScene.Instance.formationGrid.teamTacticsInfo.change(icon.monsterInfo, cell.X, cell.Y, false);
				GameEventManager.Instance.OnChangeTacticsPosition(icon.monsterInfo, cell.X, cell.Y);
			} else {
				// ヘルパー配置
				BattleSceneParam battleParam = SceneParam.Find<BattleSceneParam>();
				// Assumes a BattleSceneParam exists whenever a helper icon is attached.
				battleParam.setHelperPosition(icon.monsterInfo._id, cell.X, cell.Y);
			}
		}
		
		icon.AttachToCell(cell);
		icon.InvalidateWaveInfos();
	}
	
	protected override void OnDetachIcon(FormationGridIcon icon)
	{
		icon.DetachFromCell();
		icon.transform.parent = null;
	}

}
