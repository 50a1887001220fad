/*
 * Runs a team formation editing screen. It keeps a working copy of a team's tactics and keeps the
 * member list (unplaced monsters), the combatant grid and the info widgets in step with it. Load
 * must run first: it sets the team, the tactics uid and the edit mode, then Load_Internal pushes
 * the tactics into the widgets. A drag passes through BeginPositionEdit, EndPositionEdit,
 * ChangePosition and MoveToCombatantList or MoveToMemberList, which check cost, headcount and
 * helper rules and then refresh the widgets and recompute the set buff. Save either applies a
 * member shift to the running battle or sends the tactics to the server, and the preset methods
 * replace the working tactics while keeping one backup for RevertToBackUpTactics.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using static Core.Sandbox;
using LitJson;
using UnityEngine;

public class FormationGrid : MonoBehaviour
{
	/// <summary>
	/// These repeat TeamTacticsInfo's uids so that callers can reach them through this class.
	/// </summary>
	public const int COLOSSEUM_ATK_TACTICS_UID = TeamTacticsInfo.ColosseumAtkUid;
	public const int COLOSSEUM_DEF_TACTICS_UID = TeamTacticsInfo.ColosseumDefUid;
	public const int SURVIVAL_TACTICS_UID = TeamTacticsInfo.SurvivalUid;
	public const int RAID_TACTICS_UID = TeamTacticsInfo.RaidUid;

	// TeamShown の値
	public static class ShownTeam
	{
		/// <summary>
		/// Code in this class compares _teamShown with the literal 0 for the player view and treats
		/// any other value as the enemy view.
		/// </summary>
		public const int Player = 0;
		public const int Enemy = 1;
	}

	public MemberListWidget MemberList;
	public CombatantListWidget CombatantList;
	/// <summary>
	/// Index 0 is the player board and index 1 the enemy board; InvalidateBoard needs both entries
	/// to be present.
	/// </summary>
	public GameObject[] Boards = new GameObject[2];
	public GameObject EnemyList;
	public GameObject EditMemberHolder;
	public TeamTacticsInfoWidget TacticsInfo;
	public TacticsLeaderSkillInfoWidget LeaderSkillInfoWidget;
	public SetBuffInfoWidget SetBuffInfoWidget;
	public SetBuffListWidget SetBuffListWidget;
	public UILabel LabelInfoType;
	public TacticsEditModeType EditMode;
	public TacticsMinimap Minimap;

	public GameObject presetPanel;
	public GameObject presetButton;
	public UICheckbox[] presetTypeBtns;
	public UICheckbox[] presetAttackType;
	public UICheckbox[] presetDefenseType;

	public float IconCycleDelay = 2.0f;
	public float IconCycleFadeDuration = 0.3f;

	private bool
		_init;

	private MonsterTeamInfo
		_teamInfo;

	private int
		_teamShown;

	/// <summary>
	/// EndPositionEdit clears this list before and after each drop. IsLastMovedMonster can
	/// therefore only return true for code that runs while a drop is being handled.
	/// </summary>
	private List<MonsterInfo>
		_lastMovedMonsters = new List<MonsterInfo>();

	public int TeamShown
	{
		get
		{
			return _teamShown;
		}
		set
		{
			_teamShown = value;
		}
	}

	public MonsterTeamInfo EnemyTeam
	{
		// Meaningful only during a battle: with no BattleSceneParam the getter returns null.
		// Otherwise it reads the enemy team from the running battle world.
		get
		{
			BattleSceneParam battleScene = SceneParam.Find<BattleSceneParam>();
			if (battleScene == null)
			{
				return null;
			}

			// FindLast takes the last proxy flagged Enemy, so if several exist, the one added
			// latest wins.
			Core.Sandbox.TeamProxy enemy = BattleScene.Instance.world.teamProxies.FindLast(t => t.teamFlag == Core.Sandbox.TeamProxy.Flags.Enemy);
			return enemy.getTeamInfo();
		}
	}

	/// <summary>
	/// テキスト表示
	/// </summary>
	public FormationInfoType InfoType { get; private set; }

	/// <summary>
	/// 未保存のチーム編成情報が存在するかどうか
	/// </summary>
	public bool IsDirty
	{
		get
		{
			// In ShiftMember mode inside a Raid battle, this reports dirty even when nothing was
			// edited, so the formation is always treated as needing a save there.
			if (!_isDirty)
			{
				TacticsSceneParam sceneParam = SceneParam.Instance<TacticsSceneParam>();
				if (sceneParam.EditMode == TacticsEditModeType.ShiftMember)
				{
					BattleSceneParam battleScene = SceneParam.Find<BattleSceneParam>();
					if (battleScene != null && battleScene.battleType == BattleType.Raid)
					{
						return true;
					}
				}
			}
			return _isDirty;
		}
		set
		{
			_isDirty = value;
		}
	}

	/// <summary>
	/// チーム情報（読み取り専用）
	/// </summary>
	public MonsterTeamInfo teamInfo { get { return _teamInfo; } }

	/// <summary>
	/// チーム編成情報（読み取り専用）
	/// </summary>
	public TeamTacticsInfo teamTacticsInfo { get; private set; }

	/// <summary>
	/// チーム編成情報のuid
	/// </summary>
	public int tacticsUid { get; private set; }

	/// <summary>
	/// 選択中のアイコン
	/// </summary>
	public FormationGridIcon selectedIcon { get; private set; }

	/// <summary>
	/// チーム編成画面左上のHistoryボタンよりタクティクス情報への遷移した場合のタクティクス位置変更ロック
	/// </summary>
	public bool lockTacticsPositionMove { get; set; }

	/// <summary>
	/// Remembered separately so that InvalidateBoard can restore the panel's visibility when the
	/// view switches back to the player team.
	/// </summary>
	private bool presetPanelActive;


	private FormationPreset.PresetType presetType = FormationPreset.PresetType.None;
	private FormationPreset.SpecificPresetType attackSpecific;
	private FormationPreset.SpecificPresetType defenseSpecific;
	/// <summary>
	/// Holds a clone taken by the first MakePresetTactics call. It is null when no preset has been
	/// applied since the last revert.
	/// </summary>
	private TeamTacticsInfo backUpTeamTacticsInfo = null;
	private FormationPreset _formationPreset;

	private bool _isDirty;


	/// <summary>
	/// 初期化
	/// </summary>
	private void Init()
	{
		// Guard so that CombatantList cells are created only once for this component, however many
		// times Load is called.
		if (_init)
		{
			return;
		}
		_init = true;

		CombatantList.CreateCells();
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	/// <param name="teamInfo">チーム情報</param>
	/// <param name="tacticsUid">チーム編成情報のuid</param>
	public bool Load(MonsterTeamInfo teamInfo, int tacticsUid)
	{
		Init();

		// Preset state is reset on every load: no preset is selected, and both specific types fall
		// back to Physical.
		presetPanelActive = false;
		presetType = FormationPreset.PresetType.None;
		attackSpecific = FormationPreset.SpecificPresetType.Physical;
		defenseSpecific = FormationPreset.SpecificPresetType.Physical;

		this.tacticsUid = tacticsUid;

		_teamInfo = teamInfo;
		IsDirty = false;

		EditMode = SceneParam.Instance<TacticsSceneParam>().EditMode;

		// ShiftMember and Explorer open with the Tactics info type; every other mode opens with
		// BattlePower.
		ChangeInfoType(EditMode == TacticsEditModeType.ShiftMember || EditMode == TacticsEditModeType.Explorer ? FormationInfoType.Tactics : FormationInfoType.BattlePower);

		// Uid -1 edits the team's own tactics object directly, so changes apply to it in place.
		// Any other uid edits a clone, and the stored tactics stays unchanged until Save calls
		// setTactics.
		if (tacticsUid == -1)
		{
			// 探索編成
			teamTacticsInfo = this.teamInfo.tactics;
		}
		else
		{
			TeamTacticsInfo tactics = _teamInfo.getTactics(this.tacticsUid);
			if (tactics == null)
			{
				// An unknown uid returns false before any widget is loaded. tacticsUid, _teamInfo
				// and the dirty flag have already been updated by then.
				return false;
			}
			teamTacticsInfo = (TeamTacticsInfo)tactics.Clone();
		}

		Load_Internal();

		InvalidateBoard();
		UpdateInfo();

		// Reopens the personal tactics editor for the monster edited last. It then clears the
		// reference so this happens only on the first load afterwards.
		if (SceneParam.Instance<TacticsSceneParam>().LastEditMonster != null)
		{
			FormationGridIcon icon = FindIcon(SceneParam.Instance<TacticsSceneParam>().LastEditMonster);
			if (icon != null)
			{
				icon.BeginEditTactics();
			}
			SceneParam.Instance<TacticsSceneParam>().LastEditMonster = null;
		}

		return true;
	}

	private void Load_Internal()
	{
		// Called after every replacement of teamTacticsInfo (load, preset, revert, deletion) so
		// that all three widgets and the set buff show the same object.
		MemberList.load(_teamInfo, teamTacticsInfo);
		CombatantList.load(_teamInfo, teamTacticsInfo);
		TacticsInfo.load(_teamInfo, teamTacticsInfo);

		InvalidateMinimap(false);

		InvalidateSetBuff();
	}

	public void InvalidateSetBuff()
	{
		// In the player view it recomputes the set buff and marks the formation dirty if the
		// choice changed. The enemy view only displays the enemy's own set buff.
		if (_teamShown == 0)
		{
			if (ResetSetBuff(_teamInfo, teamTacticsInfo, (monsterUid) =>
			{
				// In ShiftMember and Explorer modes, monsters with zero HP are left out of the set
				// buff evaluation. The mode is read from the scene's grid rather than from this
				// instance.
				if (TacticsScene.Instance.formationGrid.EditMode == TacticsEditModeType.ShiftMember ||
				    TacticsScene.Instance.formationGrid.EditMode == TacticsEditModeType.Explorer)
				{
					if (BattleSceneParam.isDead(monsterUid))
					{
						// HPゼロの死亡モンスターはセットバフから除外する.
						return false;
					}
				}
				return true;
			}))
			{
				IsDirty = true;
			}
			SetBuffInfoWidget.Set(teamTacticsInfo.setBuffId);
		}
		else
		{
			SetBuffInfoWidget.Set(EnemyTeam.tactics.setBuffId);
		}
	}

	/// <summary>
	/// Returning false leaves that monster out of the set buff evaluation.
	/// </summary>
	public delegate bool ResetSetBuffMonsterPredicate(string monsterUid);

	/// <summary>
	/// 条件が揃ってない場合SetbuffInfoを初期化する
	/// </summary>
	/// <returns>初期化した場合はtrue</returns>
	public static bool ResetSetBuff(MonsterTeamInfo team, TeamTacticsInfo tactics, ResetSetBuffMonsterPredicate pred = null)
	{
		// Keeps the current set buff if it is still available for the counted monsters; otherwise
		// it picks the one with the highest rate. A buff's rate is the largest getAmount(0) among
		// its ops. Example: the current id is not offered, A has ops 5 and 12 (rate 12) and B has
		// 8 (rate 8), so the id is cleared and A is chosen. With no buff available the id becomes
		// 0. The method returns true only if the id differs from its value on entry.
		int prevSetBuffId = tactics.setBuffId;
		List<MonsterInfo> monsters = new List<MonsterInfo>();
		foreach (MonsterTacticsInfo _info in tactics.personal)
		{
			if (pred != null)
			{
				if (!pred(_info.monsterUid))
				{
					continue;
				}
			}
			monsters.Add(team.findMonster(_info.monsterUid));
		}

		List<MonsterParameter.Result> list = BalanceManager.getMonsterParameter().getAvailableSetBuff(monsters);

		System.Func<MonsterSetBuffInfo, int> Rate = (info) =>
		{
			int amount = 0;
			foreach (MonsterSetBuffOp op in info.buffOp)
			{
				amount = Mathf.Max(amount, op.getAmount(0));
			}
			return amount;
		};

		if (!list.Exists((MonsterParameter.Result t) => { return t.setbuf.id == tactics.setBuffId; }))
		{
			tactics.setBuffId = 0;
		}
		if (tactics.setBuffId == 0)
		{
			list.Sort((MonsterParameter.Result l, MonsterParameter.Result r) =>
			{
				// Comparing r against l sorts by descending rate. List.Sort is not stable, so the
				// order among buffs with equal rates is not guaranteed.
				return Rate(r.setbuf).CompareTo(Rate(l.setbuf));
			});

			if (list.Count > 0)
			{
				tactics.setBuffId = list[0].setbuf.id;
			}
			else
			{
				tactics.setBuffId = 0;
			}
		}

		return (prevSetBuffId != tactics.setBuffId);
	}

	/// <summary>
	/// アイコンを検索
	/// </summary>
	private FormationGridIcon FindIcon(MonsterInfo monsterInfo)
	{
		// The member list is searched before the combatant list. Unity's bool conversion treats
		// destroyed components as missing.
		FormationGridIcon icon;

		icon = MemberList.FindIcon(monsterInfo);
		if (icon)
		{
			return icon;
		}

		icon = CombatantList.FindIcon(monsterInfo);
		if (icon)
		{
			return icon;
		}

		return null;
	}

	/// <summary>
	/// 表示を更新
	/// </summary>
	private void InvalidateBoard()
	{
		if (_teamShown == 0)
		{
			// In the player view the preset panel follows the remembered flag, and the member list
			// and tactics info are hidden while it is open.
			Boards[0].SetActive(true);
			Boards[1].SetActive(false);

			presetPanel.SetActive(presetPanelActive);

			// The preset button is hidden for tactics uid 50.
			if (tacticsUid == 50)
			{
				presetButton.SetActive(false);
			}
			else
			{
				presetButton.SetActive(true);
			}

			if (presetPanel.activeSelf)
			{
				MemberList.gameObject.SetActive(false);
				TacticsInfo.gameObject.SetActive(false);
			}
			else
			{
				MemberList.gameObject.SetActive(true);
				TacticsInfo.gameObject.SetActive(true);
			}
			EnemyList.SetActive(false);
		}
		else
		{
			// In the enemy view the enemy board and list are shown, and the member list and preset
			// controls are hidden.
			Boards[0].SetActive(false);
			Boards[1].SetActive(true);
			MemberList.gameObject.SetActive(false);
			EnemyList.SetActive(true);

			presetPanel.SetActive(false);
			presetButton.SetActive(false);
		}
	}

	/// <summary>
	/// ミニマップの更新
	/// もしくはこのタイミングでしかアクティベート切り替えを行わないデータの更新
	/// </summary>
	public void InvalidateMinimap(bool invalidateVisibility=false)
	{

		// The flag selects one of two jobs. When true, it only toggles visibility: shown during a
		// battle, hidden otherwise. When false, it only refreshes the minimap contents, and only
		// during a battle.
		BattleSceneParam battleScene = SceneParam.Find<BattleSceneParam>();
		if (battleScene != null)
		{
			if(invalidateVisibility)
				Minimap.gameObject.SetActive(true);

			if(!invalidateVisibility)
				Minimap.Invalidate();
		}
		else{
			if(invalidateVisibility)
				Minimap .gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// 表示を更新
	/// </summary>
	public void UpdateInfo()
	{
		// Full refresh of both lists, the info widgets, the minimap and both personal tactics
		// panels, using the current InfoType.
		CombatantList.UpdateInfo(InfoType);
		MemberList.UpdateInfo(InfoType);
		TacticsInfo.Invalidate();
		LeaderSkillInfoWidget.Invalidate();

		InvalidateMinimap(false);

		TacticsScene.Instance.personalTacticsLeft.UpdateInfo();
		TacticsScene.Instance.personalTacticsRight.UpdateInfo();
	}

	/// <summary>
	/// 個別編成の編集を開始
	/// </summary>
	public bool BeginEditTactics(FormationGridIcon icon)
	{
		// Selecting the icon that is already selected does nothing and returns false. Otherwise
		// any open edit is closed first, so at most one icon is selected.
		if (selectedIcon == icon)
		{
			return false;
		}

		EndEditTactics();

		selectedIcon = icon;
		TacticsScene.Instance.CloseChangeInfoWindow();
		if (MemberList.ContainsIcon(icon))
		{
			// Member list icons open the left panel with no tactics, and only while the set buff
			// list is hidden. Grid icons open the right panel with their personal tactics. An icon
			// in neither list is still selected, and the method returns true.
			if (!SetBuffListWidget.gameObject.activeSelf)
			{
				TacticsScene.Instance.personalTacticsLeft.BeginEdit(icon.monsterInfo, null);
			}
		}
		else if (CombatantList.ContainsIcon(icon))
		{
			MonsterTacticsInfo tacticsInfo = GetPersonalTactics(icon.monsterInfo._id);
			TacticsScene.Instance.personalTacticsRight.BeginEdit(icon.monsterInfo, tacticsInfo);
		}

		return true;
	}

	/// <summary>
	/// 個別編成の編集を終了
	/// </summary>
	public void EndEditTactics()
	{
		// Closes both personal tactics panels, committing their edits (EndEdit(true)), and then
		// releases the icon.
		if (selectedIcon == null)
		{
			return;
		}

		TacticsScene.Instance.personalTacticsLeft.EndEdit(true);
		TacticsScene.Instance.personalTacticsRight.EndEdit(true);

		selectedIcon.OnEndEditTactics();
		selectedIcon = null;
	}

	/// <summary>
	/// アイコンの位置を自由に移動する編集の開始
	/// </summary>
	public void BeginPositionEdit(FormationGridIcon icon)
	{
		// Reparents the icon under EditMemberHolder so it floats above the lists while dragged. It
		// keeps the icon's world position and reapplies its previous local scale.
		Vector3 position = icon.transform.position;
		Vector3 scale = icon.transform.localScale;
		icon.transform.parent = EditMemberHolder.transform;
		icon.transform.position = new Vector3(position.x, position.y, position.z);
		icon.transform.localScale = scale;

		UIWidget[] widgets = icon.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget widget in widgets)
		{
			// NGUI widgets must be told about the new parent so that they move to the right panel.
			widget.ParentHasChanged();
		}

		EndEditTactics();
	}

	/// <summary>
	/// アイコンの位置を自由に移動する編集の終了
	/// MemberListから他へ移動した場合などにも呼ばれる
	/// </summary>
	public void EndPositionEdit(FormationGridIcon icon)
	{
		// The formation is marked dirty on every drop, even when the icon lands back where it
		// started.
		IsDirty = true;

		ClearLastMovedMonsters();

		// ChangePosition also returns true when the drop falls outside the grid and the icon goes
		// to the member list. When it refuses a move, the icon returns to its previous valid cell,
		// or to the member list if it had none.
		if (ChangePosition(icon, AspectUtility.mousePosition))
		{
			icon.cellChanged = true;
		}
		else if (icon.cell != null && icon.cell.IsValid)
		{
			MoveToCombatantList(icon, icon.cell);
		}
		else
		{
			MoveToMemberList(icon);
		}

		ClearLastMovedMonsters();
		InvalidateSetBuff();
	}

	/// <summary>
	/// リストから済みのアイコンを消去
	/// </summary>
	private void Clear()
	{
		// Empties both lists of their icons.
		MemberList.Clear();
		CombatantList.Clear();
	}

	/// <summary>
	/// 警告メッセージ表示処理
	/// </summary>
	/// <param name="popup">ポップアップで表示するかどうか</param>
	/// <returns></returns>
	public bool ShowWarningMessage(bool popup=false)
	{
		// 最大人数を超えているかどうか
		int numMonsters = teamTacticsInfo.getCombatantNo();
		// Checks run in order, and only the first that applies gives a message. The checks are:
		// over the maximum count; under the minimum (a message only for uid 99); then, if
		// shouldCheckCost allows, cost over the team's maximum. Below the minimum for any other
		// uid, no message is produced and the cost check is not reached.
		int maxNum = Session.Instance.teamInfo.getMaxNumMonstersInTactics(teamTacticsInfo.tacticsUid);
		int minNum = Session.Instance.teamInfo.getMinNumMonstersInTactics(teamTacticsInfo.tacticsUid);
		string text = null;
		if (numMonsters > maxNum)
		{
			text = Localizer.LT("code.formationgrid.cs.1");
		}
		else if (numMonsters < minNum)
		{
			if (teamTacticsInfo.tacticsUid == 99)
			{
				text = Localizer.LT("code.formationgrid.cs.2");
			}
		}
		else if (TeamTacticsUtil.shouldCheckCost(teamTacticsInfo))
		{
			int cost = teamTacticsInfo.getCost(_teamInfo);
			int maxCost = _teamInfo.getMaxCost();
			if (cost > maxCost)
			{
				text = Localizer.LT("code.formationgrid.cs.3");
			}
		}

		if (text != null)
		{
			// Returns true whenever a message was shown, either as an error window or as a
			// caption.
			if (popup)
			{
				NoticeWindow.Show(text, NoticeWindow.NoticeType.Error);
			}
			else
			{
				NoticeCaptionManager.Instance.Show(text, 1.0f);
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// モンスターを編成位置に動かす
	/// </summary>
	public void MoveToCombatantList(FormationGridIcon icon, Cell newCell)
	{
		// The cost is measured before the move, so each check below adds the incoming monster's
		// cost to the current total.
		int costNum = teamTacticsInfo.getCost(teamInfo);
		int maxCostNum = teamInfo.getMaxCost();

		// Swap case: the target cell is held by another icon. newCell2 is the dragged icon's
		// previous valid cell, or null when it came from the member list.
		if (newCell.Icon != null && icon.cell != newCell)
		{
			TacticsListWidgetBase oldListWidget = newCell.Icon.ParentTacticsList;
			TacticsListWidgetBase newListWidget = icon.ParentTacticsList;
			FormationGridIcon oldIcon = newCell.Icon;
			FormationGridIcon newIcon = icon;
			Cell oldCell = newCell;
			Cell newCell2 = (newIcon.cell != null && newIcon.cell.IsValid) ? newIcon.cell : null;
			// Only a drop from the member list changes the grid's cost, by (new − displaced).
			// Example: cost 40, max 50, new 15: with displaced 4, 55 > 54 rejects the swap; with
			// displaced 6, 55 > 56 is false and the total becomes 49. Headcount is not checked
			// here because the count does not change.
			if (newCell2 == null && costNum + newIcon.monsterInfo.getCost() > oldIcon.monsterInfo.getCost() + maxCostNum)
			{
				NoticeCaptionManager.Instance.Show(Localizer.LT("code.formationgrid.cs.3"), 1.0f);
				LeaderSkillInfoWidget.Invalidate();
				MemberList.Invalidate(false);
				CombatantList.Invalidate(false);
				TacticsInfo.Invalidate();
				InvalidateSetBuff();
				return;
			}
			// Both icons are detached before either is attached, so neither cell is held twice.
			// The displaced icon goes to the dragged icon's former list and cell.
			oldListWidget.DetachIcon(oldIcon);
			newListWidget.DetachIcon(newIcon);
			oldListWidget.AttachIcon(newIcon, oldCell);
			newListWidget.AttachIcon(oldIcon, newCell2);
			AddLastMovedMonster(oldIcon.monsterInfo);
			AddLastMovedMonster(newIcon.monsterInfo);
		}
		else
		{
			// Empty target or same cell. Only a monster not yet in the tactics is checked for cost
			// and then headcount; a placed monster just changes cells.
			int curNo = teamTacticsInfo.getCombatantNo();
			int maxNo = Session.Instance.teamInfo.getMaxNumMonstersInTactics(teamTacticsInfo.tacticsUid);
			if (teamTacticsInfo.find(icon.monsterInfo._id) == null)
			{
				if (costNum + icon.monsterInfo.getCost() > maxCostNum)
				{
					// A rejected move still refreshes the same widgets and set buff as a
					// successful one before returning.
					NoticeCaptionManager.Instance.Show(Localizer.LT("code.formationgrid.cs.3"), 1.0f);
					LeaderSkillInfoWidget.Invalidate();
					MemberList.Invalidate(false);
					CombatantList.Invalidate(false);
					TacticsInfo.Invalidate();
					InvalidateSetBuff();
					return;
				}
				if (curNo + 1 > maxNo)
				{
					NoticeCaptionManager.Instance.Show(Localizer.LT("code.formationgrid.cs.1"), 1.0f);
					LeaderSkillInfoWidget.Invalidate();
					MemberList.Invalidate(false);
					CombatantList.Invalidate(false);
					TacticsInfo.Invalidate();
					InvalidateSetBuff();
					return;
				}
			}
			TacticsListWidgetBase oldListWidget = icon.ParentTacticsList;
			oldListWidget.DetachIcon(icon);
			CombatantList.AttachIcon(icon, newCell);
			AddLastMovedMonster(icon.monsterInfo);
		}

		// 各表示を更新
		LeaderSkillInfoWidget.Invalidate();
		MemberList.Invalidate(false);
		CombatantList.Invalidate(false);
		TacticsInfo.Invalidate();
		InvalidateSetBuff();
		// After a successful move, a caption reports any limit that the formation still breaks.
		ShowWarningMessage(false);
	}

	/// <summary>
	/// モンスターを非編成位置に動かす
	/// </summary>
	public void MoveToMemberList(FormationGridIcon icon)
	{
		// Helper icons cannot leave the formation. They are detached and reattached to the same
		// list at their old cell (or none), and a notice is shown.
		if (icon.isHelper)
		{
			Cell oldCell = (icon.cell != null && icon.cell.IsValid) ? icon.cell : null;
			TacticsListWidgetBase oldListWidget = icon.ParentTacticsList;
			oldListWidget.DetachIcon(icon);
			oldListWidget.AttachIcon(icon, oldCell);
			oldListWidget.Invalidate(false);
			NoticeCaptionManager.Instance.Show(Localizer.LT("code.formationgrid.cs.4"), 1.0f);
		}
		else
		{
			// Recorded before detaching so that IsLastMovedMonster sees it during the refreshes
			// below.
			AddLastMovedMonster(icon.monsterInfo);
			icon.ParentTacticsList.DetachIcon(icon);
			MemberList.AttachIcon(icon, null);

			LeaderSkillInfoWidget.Invalidate();
			MemberList.Invalidate(false);
			CombatantList.Invalidate(false);
			TacticsInfo.Invalidate();
			InvalidateSetBuff();
		}
	}

	/// <summary>
	/// 編成を取得
	/// </summary>
	/// <param name="monsterUid">モンスターのユニークID</param>
	/// <returns>成功した場合は編成。失敗した場合はnull。</returns>
	public MonsterTacticsInfo GetPersonalTactics(string monsterUid)
	{
		MonsterTacticsInfo tacticsInfo = null;
		BattleSceneParam battleScene = SceneParam.Find<BattleSceneParam>();
		// The player view takes helpers' tactics from the battle's helper info and all other
		// monsters' tactics from the working copy. The enemy view reads the enemy team's tactics.
		// Either way the result is null when nothing is found.
		if (_teamShown == 0)
		{
			if (battleScene != null && battleScene.isHelper(monsterUid))
			{
				tacticsInfo = battleScene.getMonsterHelperInfo(monsterUid).Tactics;
			}
			else
			{
				tacticsInfo = teamTacticsInfo.find(monsterUid);
			}
		}
		else
		{
			MonsterTeamInfo teamInfo = EnemyTeam;
			if (teamInfo != null && teamInfo.tactics != null)
			{
				tacticsInfo = teamInfo.tactics.find(monsterUid);
			}
		}

		if (tacticsInfo != null)
		{
			return tacticsInfo;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// 位置を変更
	/// </summary>
	private bool ChangePosition(FormationGridIcon icon, Vector3 position)
	{
		// 移動先のセルを探す
		Cell cell = CombatantList.CanMove(icon, position);
		// CanMove returns the target cell, or null when the drop is outside the grid. That case
		// moves the icon to the member list and still counts as handled (true).
		if (cell == null)
		{
			MoveToMemberList(icon);

			UISoundPack.Instance.PlaySound(UISoundType.FormationIconPut2);
			return true;
		}

		BattleSceneParam battleScene = SceneParam.Find<BattleSceneParam>();
		// A drag from the member list (no cell) onto a helper's cell is refused, since the swap
		// would push the helper into the member list.
		if (icon.cell == null && cell.Icon != null && battleScene != null && battleScene.isHelper(cell.Icon.monsterInfo._id))
		{
			// ヘルプモンスターは非編成位置には動かせない
			NoticeCaptionManager.Instance.Show(Localizer.LT("code.formationgrid.cs.5"), 1.0f);
			return false;
		}

		if (ShouldCheckRemainedMemberChangeNum())
		{
			bool isHelper = false;
			if (icon != null && battleScene != null)
			{
				isHelper = battleScene.isHelper(icon.monsterInfo._id);
			}
			bool originalMember = BattleMemberInfo.contains(Session.Instance.teamInfo.battleMemberInfos, icon.monsterInfo._id);
			bool isNewMember = (teamTacticsInfo.find(icon.monsterInfo._id) != null);
			// During a started ShiftMember battle, a monster that is not a helper, not an original
			// battle member and not already in the tactics may join only while the remaining
			// change count is above zero.
			if (!isHelper && !originalMember && !isNewMember && CalcRemainedMemberChangeNum() <= 0)
			{
				NoticeCaptionManager.Instance.Show(Localizer.LT("code.formationgrid.cs.6"), 1.0f);
				return false;
			}
			MoveToCombatantList(icon, cell);
			UISoundPack.Instance.PlaySound(UISoundType.FormationIconPut1);
		}
		else
		{
			MoveToCombatantList(icon, cell);
			UISoundPack.Instance.PlaySound(UISoundType.FormationIconPut1);
		}

		// True means the move was handled. False makes EndPositionEdit put the icon back.
		return true;
	}

	/// <summary>
	/// テキスト表示をトグルで切り替える
	/// </summary>
	/// <param name="type"></param>
	public void ChangeInfoType(FormationInfoType type)
	{
		InfoType = type;

		// The label key is built from the enum name; for example, Cost gives
		// "FormationInfoType_Cost".
		LabelInfoType.text = StringResourceManager.localize(string.Format("FormationInfoType_{0}", InfoType.ToString()));

		MemberList.Invalidate(false);
		CombatantList.UpdateInfo(InfoType);
		MemberList.UpdateInfo(InfoType);
	}

	/// <summary>
	/// 編成されているチームと敵チームの表示を切り替える
	/// </summary>
	public void ToggleShownTeam(bool enabled)
	{
		// Switching views is possible only during a battle. enabled selects the player view (0)
		// and disabled the enemy view (1), and all dependent widgets and the slot list are
		// rebuilt.
		BattleSceneParam battleScene = SceneParam.Find<BattleSceneParam>();
		if (battleScene == null)
		{
			return;
		}

		_teamShown = enabled ? 0 : 1;

		InvalidateBoard();
		TacticsInfo.Invalidate();
		LeaderSkillInfoWidget.Invalidate();
		CombatantList.Invalidate(true);
		InvalidateSetBuff();
		TacticsScene.Instance.BuildSlotList();
	}

	/// <summary>
	/// チーム編成情報を保存
	/// </summary>
	public void Save(SaveSuccessCallback sucessCallback)
	{
		if (EditMode == TacticsEditModeType.ShiftMember)
		{
			BattleSceneParam battleScene = SceneParam.Find<BattleSceneParam>();
			// In ShiftMember mode the tactics go to the running battle. Any result other than 1
			// shows an error, and the callback is passed to that notice window.
			if (battleScene.shiftMembers(_teamInfo._id, teamTacticsInfo) != 1)
			{
				NoticeWindow.Show(Localizer.LT("code.formationgrid.cs.7"), delegate()
				{
					sucessCallback();
				}, NoticeWindow.NoticeType.Error);
			}
			else
			{
				// On success the session keeps a clone, so later edits to the working copy do not
				// reach it. The dirty flag is not cleared in this branch.
				Session.Instance.teamInfo.tactics = (TeamTacticsInfo)teamTacticsInfo.Clone();
				sucessCallback();
			}
		}
		else
		{
			GameClient.Instance.ChangeTeamTactics(teamTacticsInfo, new GameRequestCallback(
				(responseType, response) =>
				{
					// On a failed response the scene reselects this tactics slot and the callback
					// is not called. Only an OK response stores the tactics in the team and clears
					// the dirty flag.
					if (responseType != ResponseType.OK)
					{
						TacticsScene.Instance.SelectSlot(teamTacticsInfo.tacticsUid);
						return false;
					}

					_teamInfo.setTactics(teamTacticsInfo);
					IsDirty = false;
					sucessCallback();
					return true;
				}));
		}
	}

	/// <summary>
	/// search 0 looks in both lists, 1 only in the member list and 2 only in the grid. Paging
	/// through the member list is a side effect: it stays on the page where a match was found, or
	/// on the last page.
	/// </summary>
	public FormationGridIcon FindIconByRole(MonsterRoleType role, int search)
	{
		FormationGridIcon temp = null;
		if (search == 0 || search == 1)
		{
			for (int p = 0; p <= MemberList.totalPage; ++p)
			{
				MemberList.MovePage(p);
				temp = MemberList.findIconByRole(role);
				if (temp != null)
				{
					return temp;
				}
			}
		}
		if (search == 0 || search == 2)
		{
			temp = CombatantList.FindIconByRole(role);
			if (temp != null)
			{
				return temp;
			}
		}
		return null;
	}
	public FormationGridIcon FindIconByBattleType(MonsterBattleType battleType, int search)
	{
		FormationGridIcon temp = null;
		if (search == 0 || search == 1)
		{
			for (int p = 0; p <= MemberList.totalPage; ++p)
			{
				MemberList.MovePage(p);
				temp = MemberList.findIconByBattleType(battleType);
				if (temp != null)
				{
					return temp;
				}
			}
		}
		if (search == 0 || search == 2)
		{
			temp = CombatantList.FindIconByBattleType(battleType);
			if (temp != null)
			{
				return temp;
			}
		}
		return null;
	}

	public bool ShouldCheckRemainedMemberChangeNum()
	{
		// True only in ShiftMember mode after the battle has started. The member change limit is
		// enforced only then.
		BattleSceneParam battleScene = SceneParam.Find<BattleSceneParam>();
		TacticsSceneParam tacticsParam = SceneParam.Find<TacticsSceneParam>();
		if (tacticsParam != null && tacticsParam.EditMode == TacticsEditModeType.ShiftMember && battleScene != null && battleScene.isStarted)
		{
			return true;
		}
		return false;
	}

	public bool IsOriginalMember(MonsterInfo info)
	{
		// Returns false whenever the limit does not apply. Otherwise true for an original battle
		// member or a helper.
		if (!ShouldCheckRemainedMemberChangeNum())
		{
			// このチェックが必要な場合以外はすでに解除済みにしておく.
			return false;
		}
		List<BattleMemberInfo> battleMemberInfo = Session.Instance.teamInfo.battleMemberInfos;
		foreach (BattleMemberInfo member in battleMemberInfo)
		{
			if (member.monsterUid == info._id && member.originalMember)
			{
				return true;
			}
		}
		BattleSceneParam battleScene = SceneParam.Find<BattleSceneParam>();
		if (battleScene.isHelper(info._id))
		{
			return true;
		}
		return false;
	}

	public bool IsNewMember(MonsterInfo info)
	{
		// Returns false whenever the limit does not apply. Otherwise true for a non-original
		// battle member, or for a monster already in the scene grid's working tactics.
		if (!ShouldCheckRemainedMemberChangeNum())
		{
			// このチェックが必要な場合以外はすでに解除済みにしておく.
			return false;
		}
		List<BattleMemberInfo> battleMemberInfo = Session.Instance.teamInfo.battleMemberInfos;
		foreach (BattleMemberInfo member in battleMemberInfo)
		{
			if (member.monsterUid == info._id && !member.originalMember)
			{
				return true;
			}
		}
		List<MonsterTacticsInfo> personalList = TacticsScene.Instance.formationGrid.teamTacticsInfo.personal;
		foreach (MonsterTacticsInfo personalInfo in personalList)
		{
			if (personalInfo.monsterUid == info._id)
			{
				return true;
			}
		}
		return false;
	}

	public int CalcRemainedMemberChangeNum()
	{
		// Counts against the scene's formation grid tactics, not necessarily this instance's.
		return Session.Instance.teamInfo.calcRemainedMemberChangeNum(TacticsScene.Instance.formationGrid.teamTacticsInfo);
	}

	private void ClearLastMovedMonsters()
	{
		_lastMovedMonsters.Clear();
	}

	private void AddLastMovedMonster(MonsterInfo monster)
	{
		_lastMovedMonsters.Add(monster);
	}

	public bool IsLastMovedMonster(MonsterInfo monster)
	{
		return _lastMovedMonsters.Contains(monster);
	}

	/// <summary>
	/// Snapshot of sort keys. Entries are added once per monster id and are not refreshed by this
	/// class, so later sorts reuse the values captured the first time.
	/// </summary>
	private class MonsterInfoCache
	{
		public MonsterInfo monsterInfo;
		public int battlePower;
		public int cost;
		public int maxHp;
		public int level;
	}

	public void SortMonsterListByCurrentInfoType(List<MonsterInfo> list)
	{
		List<MonsterInfoCache> infoList = new List<MonsterInfoCache>();
		foreach (MonsterInfo info in list)
		{
			MonsterInfoCache cache;
			if (!_monsterInfoCache.TryGetValue(info._id, out cache))
			{
				cache = new MonsterInfoCache();
				cache.battlePower = info.getBattlePower();
				cache.cost = info.getCost();
				cache.maxHp = info.getMaxHp();
				cache.monsterInfo = info;
				cache.level = info.level;
				_monsterInfoCache.Add(info._id, cache);
			}
			infoList.Add(cache);
		}
		// Sorts the caller's list in place, in descending order by the key for the current
		// InfoType, with the remaining keys as tie-breakers. Tactics sorts the same way as
		// BattlePower.
		infoList.Sort((MonsterInfoCache a, MonsterInfoCache b) =>
		{
			switch (InfoType)
			{
				case FormationInfoType.BattlePower:
				case FormationInfoType.Tactics:
					return Compare(a, b, BattlePowerCompare, RoleTypeCompare, RaceTypeCompare);
				case FormationInfoType.Cost:
					return Compare(a, b, CostCompare, BattlePowerCompare, RoleTypeCompare, RaceTypeCompare);
				case FormationInfoType.Hp:
					return Compare(a, b, MaxHpCompare, BattlePowerCompare, RoleTypeCompare, RaceTypeCompare);
				case FormationInfoType.Level:
					return Compare(a, b, LevelCompare, BattlePowerCompare, RoleTypeCompare, RaceTypeCompare);
				default:
					return Compare(a, b, BattlePowerCompare, RoleTypeCompare, RaceTypeCompare);
			}
		});
		list.Clear();
		foreach (MonsterInfoCache cache in infoList)
		{
			list.Add(cache.monsterInfo);
		}
	}

	private int BattlePowerCompare(MonsterInfoCache a, MonsterInfoCache b)
	{
		// b − a gives a descending order. Example: a=900 and b=1200 give 300, so a sorts after b.
		// The other comparers, including the enum-based ones, follow the same pattern.
		return b.battlePower - a.battlePower;
	}

	private int CostCompare(MonsterInfoCache a, MonsterInfoCache b)
	{
		return b.cost - a.cost;
	}

	private int MaxHpCompare(MonsterInfoCache a, MonsterInfoCache b)
	{
		return b.maxHp - a.maxHp;
	}

	private int LevelCompare(MonsterInfoCache a, MonsterInfoCache b)
	{
		return b.level - a.level;
	}

	private int RaceTypeCompare(MonsterInfoCache a, MonsterInfoCache b)
	{
		return b.monsterInfo.raceType - a.monsterInfo.raceType;
	}

	private int RoleTypeCompare(MonsterInfoCache a, MonsterInfoCache b)
	{
		return b.monsterInfo.roleType - a.monsterInfo.roleType;
	}

	private delegate int CompareDelegate(MonsterInfoCache a, MonsterInfoCache b);

	/// <summary>
	/// Returns the first non-zero result from the comparers in the order given, or 0 when all of
	/// them tie.
	/// </summary>
	private int Compare(MonsterInfoCache a, MonsterInfoCache b, params CompareDelegate[] comparers)
	{
		for (int i = 0; i < comparers.Length; ++i)
		{
			int retval = comparers[i](a, b);
			if (retval != 0)
			{
				return retval;
			}
		}

		return 0;
	}

	// プリセット
	public void ShowPresetPanel()
	{
		// Also records the flag so that InvalidateBoard keeps the panel open after a redraw.
		presetPanelActive = true;
		presetPanel.SetActive(true);
		presetButton.SetActive(false);
		MemberList.gameObject.SetActive(false);
	}
	public void HidePresetPanel()
	{
		presetPanelActive = false;
		presetPanel.SetActive(false);
		presetButton.SetActive(true);
		MemberList.gameObject.SetActive(true);
	}

	private void PresetOffensive()
	{
		// Each preset uses the attack and defense types chosen last.
		MakePresetTactics(FormationPreset.PresetType.Offensive, attackSpecific, defenseSpecific);
	}
	private void PresetDefensive()
	{
		MakePresetTactics(FormationPreset.PresetType.Defensive, attackSpecific, defenseSpecific);
	}
	private void PresetNeutral()
	{
		MakePresetTactics(FormationPreset.PresetType.Neutral, attackSpecific, defenseSpecific);
	}
	private void SetAttackSpecificMagic()
	{
		attackSpecific = FormationPreset.SpecificPresetType.Magical;
		// Changing a specific type rebuilds the team only once a preset has been chosen. Before
		// that, it just stores the choice.
		if (presetType != FormationPreset.PresetType.None)
		{
			MakePresetTactics(presetType, attackSpecific, defenseSpecific);
		}
	}
	private void SetAttackSpecificPhysical()
	{
		attackSpecific = FormationPreset.SpecificPresetType.Physical;
		if (presetType != FormationPreset.PresetType.None)
		{
			MakePresetTactics(presetType, attackSpecific, defenseSpecific);
		}
	}
	private void SetDefenseSpecificMagic()
	{
		defenseSpecific = FormationPreset.SpecificPresetType.Magical;
		if (presetType != FormationPreset.PresetType.None)
		{
			MakePresetTactics(presetType, attackSpecific, defenseSpecific);
		}
	}
	private void SetDefenseSpecificPhysical()
	{
		defenseSpecific = FormationPreset.SpecificPresetType.Physical;
		if (presetType != FormationPreset.PresetType.None)
		{
			MakePresetTactics(presetType, attackSpecific, defenseSpecific);
		}
	}

	public void RevertToBackUpTactics()
	{
		// Does nothing if no preset was applied. Otherwise it restores the pre-preset tactics,
		// clears the preset choice and the backup, reloads the widgets and marks the formation
		// dirty.
		if (backUpTeamTacticsInfo == null)
		{
			return;
		}
		presetType = FormationPreset.PresetType.None;
		InvalidatePresetButtons();
		teamTacticsInfo = backUpTeamTacticsInfo;
		backUpTeamTacticsInfo = null;
		Load_Internal();
		IsDirty = true;
	}
	public void MakePresetTactics(FormationPreset.PresetType presetType, FormationPreset.SpecificPresetType attackType, FormationPreset.SpecificPresetType defenseType)
	{
		// The backup is taken only on the first preset, so repeated presets still revert to the
		// formation that existed before any of them.
		if (backUpTeamTacticsInfo == null)
		{
			backUpTeamTacticsInfo = (TeamTacticsInfo)teamTacticsInfo.Clone();
		}
		this.presetType = presetType;
		InvalidatePresetButtons();
		_formationPreset = new FormationPreset(teamInfo);
		// The working tactics is emptied and refilled from the preset result within the team's
		// maximum cost. Each entry carries its position and its leader flag.
		teamTacticsInfo.clear();
		List<FormationPreset.Result> res = _formationPreset.makeTeam(presetType, attackType, defenseType, _teamInfo.getMaxCost());
		foreach (var r in res)
		{
			teamTacticsInfo.change(r.monster, r.posx, r.posy, r.leader);
		}

		LeaderSkillInfoWidget.Invalidate();

		Load_Internal();
		IsDirty = true;
	}
	private void InvalidatePresetButtons()
	{
		// Each checkbox group acts as a radio group: only the box whose index equals the enum's
		// integer value is checked.
		System.Action<UICheckbox[], int> set = (UICheckbox[] checkboxes, int value) =>
		{
			for (int i = 0; i < checkboxes.Length; ++i)
			{
				checkboxes[i].isChecked = (i == value);
			}
		};
		set(presetTypeBtns, (int)presetType);
		set(presetAttackType, (int)attackSpecific);
		set(presetDefenseType, (int)defenseSpecific);
	}

	internal void RemoveIfDeleted()
	{
		// Drops personal tactics for monsters no longer in the team, then reloads the widgets. The
		// dirty flag is left unchanged.
		System.Func<string, bool> findInTeam = (string uid) =>
		{
			return _teamInfo.monsters.Exists(member => (member._id == uid));
		};
		teamTacticsInfo.personal.RemoveAll(m =>
		{
			if (!findInTeam(m.monsterUid))
			{
				// これはすでに処分したモンスターなので編成を消去する
				return true;
			}
			return false;
		});

		Load_Internal();
	}

	private Dictionary<string, MonsterInfoCache> _monsterInfoCache = new Dictionary<string, MonsterInfoCache>();

	private void ShowSetBuffList()
	{
		// While this list is visible, BeginEditTactics does not open the left panel for member
		// list icons.
		SetBuffListWidget.gameObject.SetActive(true);
		SetBuffListWidget.Invalidate(teamInfo, teamTacticsInfo);
	}
	private void HideSetBuffList()
	{
		SetBuffListWidget.gameObject.SetActive(false);
	}

	public delegate void SaveSuccessCallback();
	private void SaveTactics()
	{
		// Does nothing when no TacticsScene instance exists.
		if (TacticsScene.Instance != null) { TacticsScene.Instance.SaveAndBackToPrev(); }
	}
}
