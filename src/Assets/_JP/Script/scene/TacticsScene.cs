/*
 * Drives the formation editing screen, choosing what formationGrid shows from the shared
 * TacticsSceneParam.EditMode. When returning from the monster detail screen it keeps the grid as
 * it was. ShiftMember loads a copy of the battle's team 0 without helpers, Readonly loads
 * param.teamScheme, and every other mode maps to a tactics uid that LoadTactics loads. Helper
 * tactics are backed up on BattleSceneParam when editing starts, so the discard paths in
 * LoadTacticsWithPrompt and BackToPrev can restore them. Switching slots or leaving while the grid
 * is dirty either saves through formationGrid.Save or asks the player first.
 */
using UnityEngine;
using Tactics= Core.MonsterTacticsInfo;
using LitJson;
using Core;


public class TacticsScene : UnifiedSceneBase {

	/// <summary>
	/// Filled lazily by Instance and returned on later calls.
	/// </summary>
	private static TacticsScene _instance;

	// シュリンク出撃選択専用
	public GameObject changeInfoWindow;

	public PersonalTacticsWidget	personalTacticsLeft;
	public PersonalTacticsWidget	personalTacticsRight;
	public FormationGrid 			formationGrid	= null;
	public TacticsSlotWidget[] 		tacticsSlotWidget;
	public GameObject shownTeamToggleButton;
	public GameObject buttonConfirm;
	public UILabel LabelEditMode;
	public ManualWidget Manual;
	public ManualImageWidget ManualImage;

	/// <summary>
	/// Stays -1 in ShiftMember and Readonly modes. Otherwise it is set in OnPreLoad and then only
	/// inside LoadTactics' success callback, so it always names the slot that was last loaded.
	/// </summary>
	private int _currentTacticsUid = -1;

	public override SceneType SceneType{
		get{
			return SceneType.Tactics;
		}
	}

	/**
	 * nullが帰ることもあるので注意
	 */
	public static TacticsScene Instance{
		// A failed lookup leaves _instance null, so every later call searches the scene again
		// until a TacticsScene exists.
		get{
			if(_instance != null){
				return _instance;
			}
			_instance = (TacticsScene)FindObjectOfType(typeof(TacticsScene));
			return _instance;
		}
	}

	public int CurrentTacticsUid{
		get{ return _currentTacticsUid; }
	}
	
	protected override void OnPreLoad(){
		//デフォルトは自軍表示にしておく
		formationGrid.TeamShown = FormationGrid.ShownTeam.Player;
		shownTeamToggleButton.GetComponent<UICheckbox>().isChecked = true;
		shownTeamToggleButton.GetComponent<UICheckbox>().startsChecked = true;
		// The manual may pop up only while both personal tactics panels and the change info window
		// are closed.
		Manual.CanPopup = delegate() {
			if( personalTacticsLeft.gameObject.activeSelf ||
			    personalTacticsRight.gameObject.activeSelf  ||
			    changeInfoWindow.activeSelf
			    ) return false;
			return true;
		};
		var param = SceneParam.Instance<TacticsSceneParam>();
		if( param.EditMode == TacticsEditModeType.ShiftMember ) {
			ManualImage.ImageType = 1;
		} else {
			ManualImage.ImageType = 0;
		}

		// モンスター詳細から帰ってきたら
		if (param.IsSeeingMonsterInfo == true) {
			var teamInfo = formationGrid.teamInfo;
			// 左側の削除確認
			if (personalTacticsLeft.monsterInfo != null) {
				if(teamInfo.monsters.Exists(m => personalTacticsLeft.monsterInfo._id == m._id) == false) {
					personalTacticsLeft.Close();
				}
			}
			// 右側の削除確認
			if (personalTacticsRight.monsterInfo != null) {
				if(teamInfo.monsters.Exists(m => personalTacticsRight.monsterInfo._id == m._id) == false) {
					personalTacticsRight.Close();
				}
			}
			// 詳細からフォーメーションに戻ってきたときに、強化シュリンク処理をしておく
			// (一番最初に一括強化をしたとき向け）
			formationGrid.RemoveIfDeleted();
			formationGrid.UpdateInfo();
		} else {
			// 詳細からは特別な指示がない限りここは上書きしない
			personalTacticsLeft.gameObject.SetActive(false);
			personalTacticsRight.gameObject.SetActive(false);

			if (param.EditMode == TacticsEditModeType.ShiftMember) {
				// 召喚出撃or援軍設定
				var battleParam = SceneParam.Find<BattleSceneParam>();
				// Serialising to JSON and reading it back yields a separate MonsterTeamInfo, so
				// applyAndCalcAll and the helper removals below act on that copy and not on the
				// battle's team object.
				var teamInfo = Serialize.deserializeFromJson<MonsterTeamInfo>(Serialize.serializeToJson(battleParam.worldProxy.getTeam(0).getTeamInfo()));
				teamInfo.applyAndCalcAll(true, true, true);

				var list = battleParam.getMonsterHelper(0);
				// getMonsterHelper may return null, and then nothing is removed. Helpers are left
				// out of the team because CombatantListWidget.LoadHelper draws them from
				// BattleSceneParam instead.
				if(list!=null)list.ForEach(helperMonster => {
					teamInfo.removeMonster(helperMonster._id);
				});

				// A tactics uid of -1 loads the team without selecting any saved tactics slot.
				formationGrid.Load(teamInfo, -1);

				LabelEditMode.transform.parent.gameObject.SetActive(true);
				LabelEditMode.text = Localizer.LT("code.tacticsscene.cs.1");

				// TacticsEditModeType.ShiftMember時はリロード後しか編集できなくなっているので、
				// 編集開始時に保存しておく様に変更
				BattleSceneParam edit_battleParam = SceneParam.Find<BattleSceneParam>();
				if( edit_battleParam != null ) {
					edit_battleParam.backupHelperTactics();
				}
			}else if(param.EditMode == TacticsEditModeType.Readonly){
				Manual.gameObject.SetActive(false);
				formationGrid.Load(param.teamScheme, -1);
				LabelEditMode.transform.parent.gameObject.SetActive(true);
				LabelEditMode.text = Localizer.LT("code.tacticsscene.cs.2");
			}else{
				// Edit modes not listed here leave _currentTacticsUid at its current value before
				// LoadTactics is called.
				switch(param.EditMode){
				case TacticsEditModeType.ColosseumAtk:
					_currentTacticsUid = FormationGrid.COLOSSEUM_ATK_TACTICS_UID;
					break;
				case TacticsEditModeType.ColosseumDef:
					_currentTacticsUid = FormationGrid.COLOSSEUM_DEF_TACTICS_UID;
					break;
				case TacticsEditModeType.Survival:
					_currentTacticsUid = FormationGrid.SURVIVAL_TACTICS_UID;
					break;
				case TacticsEditModeType.Raid:
					_currentTacticsUid = FormationGrid.RAID_TACTICS_UID;
					break;
				case TacticsEditModeType.Main:
					_currentTacticsUid = Session.Instance.teamInfo.mainTacticsUid;
					break;
				}
				// isInitialization true keeps LoadTactics from sending a main-tactics selection to
				// the server for the slot that is already the start slot.
				LoadTactics(_currentTacticsUid, true);
				// 編集開始時に保存しておく様に変更
				BattleSceneParam edit_battleParam = SceneParam.Find<BattleSceneParam>();
				if( edit_battleParam != null ) {
					edit_battleParam.backupHelperTactics();
				}
			}


		}

		// Runs after the grid is loaded, because each slot's checkbox is compared against
		// formationGrid.tacticsUid.
		BuildSlotList();

		// Reset so the next load takes the fresh-load branch unless the detail screen sets the
		// flag again.
		param.IsSeeingMonsterInfo = false;

		formationGrid.Minimap.gameObject.SetActive(false);
		// シュリンク説明Widgetはロード時に消しておく
		changeInfoWindow.SetActive(false);
	}

	protected override void OnPostLoad(){
		var param = SceneParam.Instance<TacticsSceneParam>();
		// In ShiftMember mode, game event 20 is started when it exists and is not completed;
		// otherwise the general event check runs.
		var gameEvent = Session.Instance.teamInfo.findGameEvent(20);
		
		// 初めて編集モードになったとき
		if (param.EditMode == TacticsEditModeType.ShiftMember && gameEvent != null && gameEvent.completed == false) {
			GameEventManager.Instance.StartEvent(20, 0f, true);
		} else {
			// シナリオチェックイベントは一番最初に持ってくる
			GameEventManager.Instance.CheckAndRun();
		}
		formationGrid.InvalidateMinimap(true);
	}

	protected override void OnClose(){
	}

	/**
	 * EditModeに応じたスロットの表示を行う。
	 */
	public void BuildSlotList(){
		var battleParam = SceneParam.Find<BattleSceneParam>();
		var tacticsParam = SceneParam.Instance<TacticsSceneParam>();

		// A slot is shown only if its editModes include the current mode and the player's team is
		// shown. For example, in enemy view every slot is hidden.
		foreach(TacticsSlotWidget slot in tacticsSlotWidget){
			bool isEnableToSet = slot.CheckEditMode();
			
			if(formationGrid.TeamShown != FormationGrid.ShownTeam.Player) {
				isEnableToSet = false;
			}
			
			slot.gameObject.SetActive(isEnableToSet);
			
			bool isCurrentSelectedTactics = (int)slot.tacticsUid == formationGrid.tacticsUid;
			slot.GetComponent<UICheckbox>().isChecked = isCurrentSelectedTactics;
			slot.GetComponent<UICheckbox>().isChecked = isCurrentSelectedTactics;
		}
		
		// The toggle between player and enemy view appears only when a BattleSceneParam exists,
		// since enemy data comes from the battle.
		if(battleParam != null){
			shownTeamToggleButton.SetActive(true);
		} else {
			shownTeamToggleButton.SetActive(false);
		}
		
		// The UIGrid on the first slot's parent is repositioned so the visible slots close up
		// after hidden ones are removed.
		if(tacticsSlotWidget.Length > 0) {
			tacticsSlotWidget[0].transform.parent.GetComponent<UIGrid>().Reposition();
		}
		
	}

	/**
	 * @param tacticsUid TacticsSlotWidget.TacticsUidを選択しているということを表示する。
	 * 「こっち編集しながら、こっち表示してください」というシナリオが強制されたちゃんとした編集の場合、これを呼ぶ必要がある。
	 * そうでない場合は、LoadTacticsで表示表示する。
	 */
	public void SelectSlot(int tacticsUid) {
		// Changes only the checkbox states. It does not load or save anything.
		for (int i = 0; i < tacticsSlotWidget.Length; ++i) {
			var slot = tacticsSlotWidget[i];
			tacticsSlotWidget[i].GetComponent<UICheckbox>().isChecked = ((int)slot.tacticsUid == (int)tacticsUid);
		}
	}

	public void LoadTacticsWithPrompt(int tacticsUid){
		// When the player answers YES, the grid stays dirty, so LoadTactics saves before
		// switching. Any other answer restores the helper tactics backup and clears the dirty
		// flag, so the switch discards the edits.
		if(Instance.formationGrid.IsDirty){
			MessageWindow.Show(Localizer.LT("code.tacticsscene.cs.3"), (result) => {
				if (result != MessageWindowResultType.YES)
				{
					var battleParam = SceneParam.Find<BattleSceneParam>();
					if( battleParam != null ) {
						battleParam.restoreHelperTactics();
					}
					Instance.formationGrid.IsDirty = false;	
				}
				Instance.LoadTactics(tacticsUid);
			});
			return;
		}
		
		Instance.LoadTactics(tacticsUid);
	}

	public void LoadTactics(int tacticsUid, bool isInitialization = false){
		TacticsSceneParam param = SceneParam.Instance<TacticsSceneParam>();
		// Slot switching does nothing in ShiftMember mode, where the grid holds the battle team
		// copy and has no tactics slot.
		if(param.EditMode == TacticsEditModeType.ShiftMember){
			return;
		}

		// Called after a successful save when the grid is dirty, or immediately when it is clean.
		// _currentTacticsUid therefore changes only after the old slot is safe.
		var okFunc = new FormationGrid.SaveSuccessCallback(delegate() {
			_currentTacticsUid = tacticsUid;
			
			formationGrid.Load(Session.Instance.teamInfo, (int)_currentTacticsUid);
			
			switch (_currentTacticsUid) {
			case FormationGrid.COLOSSEUM_ATK_TACTICS_UID:
			case FormationGrid.COLOSSEUM_DEF_TACTICS_UID:
				// An empty colosseum defense formation is marked dirty, so leaving prompts the
				// player, and the save path in BackToPrev rejects it.
				if(_currentTacticsUid == FormationGrid.COLOSSEUM_DEF_TACTICS_UID && formationGrid.teamTacticsInfo.personal.Count == 0){
					formationGrid.IsDirty = true;
				}
				buttonConfirm.SetActive(false);
				LabelEditMode.transform.parent.gameObject.SetActive(false);
				LabelEditMode.text = Localizer.LT("code.tacticsscene.cs.4");
				break;
			case FormationGrid.SURVIVAL_TACTICS_UID:
				buttonConfirm.SetActive(false);
				LabelEditMode.transform.parent.gameObject.SetActive(false);
				LabelEditMode.text = Localizer.LT("code.tacticsscene.cs.5");
				break;
			case FormationGrid.RAID_TACTICS_UID:
				buttonConfirm.SetActive(false);
				LabelEditMode.transform.parent.gameObject.SetActive(false);
				LabelEditMode.text = Localizer.LT("code.tacticsscene.cs.8");
				break;
			default:
				// メイン
				buttonConfirm.SetActive(false);
				LabelEditMode.transform.parent.gameObject.SetActive(false);
				break;
			}
			
			// Only a player-driven switch in Main mode to an ordinary slot other than the current
			// main one is sent to the server. The callback reads the field _currentTacticsUid when
			// the response arrives and updates the local mainTacticsUid only on ResponseType.OK.
			if(!isInitialization && (int)param.EditMode == (int)TacticsEditModeType.Main &&
			   _currentTacticsUid != FormationGrid.COLOSSEUM_ATK_TACTICS_UID && _currentTacticsUid != FormationGrid.COLOSSEUM_DEF_TACTICS_UID &&
			   _currentTacticsUid != FormationGrid.SURVIVAL_TACTICS_UID && _currentTacticsUid != FormationGrid.RAID_TACTICS_UID &&
			   _currentTacticsUid != Session.Instance.teamInfo.mainTacticsUid){
				GameClient.Instance.SelectMainTactics(_currentTacticsUid, (responseType, response) => {
					if(responseType == ResponseType.OK) {
						Session.Instance.teamInfo.setMainTacticsUid(_currentTacticsUid);
						return true;
					} else {
						return false;
					}
				});
			}
		});

		if(formationGrid.IsDirty) {
			formationGrid.Save(okFunc);

		} else {
			okFunc();
		}
	}

	/**
	 * 保存から入る場合。
	 */
	public void SaveAndBackToPrev() {
		TacticsSceneParam param = SceneParam.Instance<TacticsSceneParam>();

		// Runs only after the save succeeds. Clear resets EditMode to Main before the scene goes
		// back.
		formationGrid.Save(delegate() {
			SceneParam.Instance<TacticsSceneParam>().Clear();
			SceneLoader.Instance.BackToPrev();
			formationGrid.IsDirty = false;
		});
	}

	/**
	 * 保存を行わず戻る場合。
	 */
	public void BackToPrev(){
		TacticsSceneParam param = SceneParam.Instance<TacticsSceneParam>();
		// A clean grid goes straight back. A dirty grid either is blocked, is saved silently in a
		// raid battle, or goes to the confirm window.
		if (formationGrid.IsDirty) {
			if(param.EditMode == TacticsEditModeType.ShiftMember) {
				// A negative remaining count means more changes than allowed, for example -1. A
				// notice is shown and the scene stays open.
				if(Instance.formationGrid.CalcRemainedMemberChangeNum() < 0) {
					// シュリンク上限オーバーしていたら
					NoticeCaptionManager.Instance.Show(Localizer.LT("code.formationgrid.cs.6"), 1.0f);
					return;
				}
				// クエストイベントの時は保存
				BattleSceneParam battleParam = SceneParam.Find<BattleSceneParam>();
				if (battleParam != null && battleParam.battleType == BattleType.Raid) {
					SaveAndBackToPrev();
					return;
				}
			}
			EditTacticsConfirmWindow.Show((result) => {
				if(result == EditTacticsConfirmWindow.CallbackResult.Save) {
					// A colosseum defense formation with no members is refused with an error, and
					// the scene stays open.
					if(formationGrid.teamTacticsInfo.tacticsUid == FormationGrid.COLOSSEUM_DEF_TACTICS_UID &&
					   formationGrid.teamTacticsInfo.personal.Count == 0){
						NoticeWindow.Show(Localizer.LT("code.teamtacticsscene.cs1"), NoticeWindow.NoticeType.Error);
						return;
					}
					SaveAndBackToPrev();
				} else if (result == EditTacticsConfirmWindow.CallbackResult.DontSave) {
					// Discarding restores the helper tactics backup taken in OnPreLoad, then
					// clears the dirty flag.
					SceneParam.Instance<TacticsSceneParam>().Clear();
					SceneLoader.Instance.BackToPrev();
					BattleSceneParam battleParam = SceneParam.Find<BattleSceneParam>();
					if( battleParam != null ) {
						battleParam.restoreHelperTactics();
					}
					formationGrid.IsDirty = false;
				}
			});
			
		} else {
			SceneParam.Instance<TacticsSceneParam>().Clear();
			SceneLoader.Instance.BackToPrev();
		}
	}

	/**
	 * スロット切り替え時にまだ保存されていないチームがないかチェックする。
	 * 編集中のチームの戦力が0の場合は切り替えさせない。
	 * 
	 * @return スロット切り替えスロット変更されるならtrue
	 */
	public bool CanChangeTacticsSlot() {
		
		// Slot widgets install this as their checkbox canStateChange guard. A clean grid always
		// allows the change; a dirty one is blocked when its battle power is 0.
		if(formationGrid.IsDirty) {
			if(formationGrid.teamTacticsInfo.getBattlePower(Session.Instance.teamInfo) == 0) {
				return false;
			}
		}
		return true;
	}


	/**
	 * 参照専用のシュリンクの説明を開いたり閉じたり
	 */
	private void ShowChangeInfoWindow() {
		changeInfoWindow.SetActive(true);
	}
	public void CloseChangeInfoWindow() {
		changeInfoWindow.SetActive(false);
	}


}
