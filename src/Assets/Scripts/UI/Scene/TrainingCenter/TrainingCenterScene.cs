/*
 * Runs the training-center screen: it picks the opening menu and main monster from scene
 * parameters, shows one menu panel at a time, and swaps the menu UI for a training result widget
 * behind a curtain transition. The main monster, the last training menu and any active result
 * widget are kept both in fields and in the shared TrainingCenterSceneParams, so a reload can
 * restore them. OnPreLoad, OnPostLoad and OnClose forward to the optional blacksmith, skill-learn
 * and rune panels when they are assigned. A list of monsters passed from the mercenary-select
 * scene can start an automatic promotion or strengthen run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;

public class TrainingCenterScene : UnifiedSceneBase 
{
	public override SceneType SceneType { get { return SceneType.TrainingCenter; } }

	/// <summary>
	/// Searches the loaded scene on every access rather than caching, so it returns null when no
	/// TrainingCenterScene object exists.
	/// </summary>
	public static TrainingCenterScene Instance
	{
		get { return FindObjectOfType(typeof(TrainingCenterScene)) as TrainingCenterScene; }
	}


	public GameObject		MenuRoot;

	/// <summary>
	/// Panels indexed by the numeric value of TrainingCenterMenuType; SelectMenu shows the panel
	/// whose index equals the enum value, so this order must match the enum.
	/// </summary>
	public TrainingCenterMenuContextBase[] MenuContext;
	/// <summary>
	/// Tab checkboxes paired by index with MenuContext; it needs at least as many entries as
	/// MenuContext, or SelectMenu goes out of range.
	/// </summary>
	public UICheckbox[]	Menu = new UICheckbox[12];

	public GameObject		RemodePoint;
	public GameObject		SwitchButtonRoot;

	public GameObject		MainMonsterInfoRoot;

	public GameObject		SubInfoRoot;
	public GameObject		SubInfoReqStatus;
	public GameObject		SubInfoStrengthenExp;

	public BattlePowerUpWidget	BattlePowerUpWidget;

	public PowerUpWidget		SkillPowerUpWidget;
	public PowerUpWidget		EquipPowerUpWidget;
	public PowerUpWidget		RemodelPowerUpWidget;

	public IncMaxLevelWidget	IncMaxLevelWidget;

	public ModelViewer[]		ModelViewers;

	public ManualWidget			Manual;

	public BlackSmithScene BlackSmithScene;
	public SkillLearnScene SkillLearnScene;
	public RuneSystemWidget RuneSystemWidget;

	public GameObject ChkRoot;
	public UICheckbox ChkBlackSmith;
	public UICheckbox ChkSkillLearn;
	public UICheckbox ChkTrainingCenter;
	public UICheckbox ChkRuneSystem;
	public UIGrid MenuGrid;
	public UISprite MenuBg;

	/// <summary>
	/// Most recent real training menu; SelectMenu(None) leaves it unchanged so BackToPrev can
	/// restore it.
	/// </summary>
	TrainingCenterMenuType	_lastMenuType;

	/// <summary>
	/// Result widget currently owned by the scene; while it is set, the manual popup is blocked,
	/// and the next real menu selection destroys it.
	/// </summary>
	MonsterTrainingResultWidgetBase _activeResultWidget = null;

	public TrainingCenterMenuType LastMenuType
	{
		// Falls back to OldStrengthen when no scene instance can be found.
		get { return Instance == null ? TrainingCenterMenuType.OldStrengthen : this._lastMenuType; }
	}

	mgMonsterTeamIterator	_teamIterator;
	public mgMonsterTeamIterator TeamIterator { get { return this._teamIterator; } }
	protected override void OnPreLoad()
	{
		this.InvalidateMenuForLocalization();
		// Keeps the manual from popping up while a training result is on screen.
		this.Manual.CanPopup = () => {
			if (this._activeResultWidget != null)
				return false;
			else
				return true;
		};
		if(this.BlackSmithScene != null)
			this.BlackSmithScene.OnPreLoadIndirect();
		if(this.SkillLearnScene != null)
			this.SkillLearnScene.OnPreLoadIndirect();
		if(this.RuneSystemWidget != null)
			this.RuneSystemWidget.OnPreLoad();
	}

	/// <summary>
	/// Resizes the menu background to fit the active menu entries, counting at most five. For
	/// example, 3 active entries, cellHeight 80 and grid scale y 1 give 3 * 80 * 1 + 20 = 260.
	/// </summary>
	void InvalidateMenuForLocalization()
	{
		 // 활성화 갯수를 구함...
		var menuCount = this.MenuGrid.transform.Count<Transform>(t => t.gameObject.activeSelf);
		if (menuCount > 5)
			menuCount = 5; // 5갯수처럼 보이게
		var bgHeight = menuCount * this.MenuGrid.cellHeight * this.MenuGrid.transform.localScale.y + 20f;

		var scale = this.MenuBg.transform.localScale;
		scale.y = bgHeight;
		this.MenuBg.transform.localScale = scale;
	}

	/// <summary>
	/// When a result widget survives in the params, it is only reactivated, and the method returns
	/// at once, skipping the event check, the sub-panel post-load calls and the tab checkbox setup.
	/// </summary>
	protected override void OnPostLoad () {
		TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
		if (param.ResultWidget != null) {
			param.ResultWidget.gameObject.SetActive(true);
			return;
		} else {
			MonsterInfo monsterInfo = param.GetSelectedMonster(SelectTrainingMonsterType.MainMonster);
			TrainingCenterMenuType menuType = param.MenuType;

			// A parameter left by the mercenary-select scene overrides the menu and monster from
			// TrainingCenterSceneParams; it is destroyed after reading so it is applied once.
			MercSelectSceneParam selectParam = SceneParam.Find<MercSelectSceneParam>();
			List<MonsterInfo> selection = null;
			if (selectParam != null) {
					switch (selectParam.selectType)
					{
					case MercSelectSceneParam.SelectType.Strengthen:
						menuType = TrainingCenterMenuType.Strengthen;
						break;
					case MercSelectSceneParam.SelectType.Evolution:
						menuType = TrainingCenterMenuType.Evolution;
						break;
					case MercSelectSceneParam.SelectType.Transcend:
						menuType = TrainingCenterMenuType.Transcend;
						break;
					case MercSelectSceneParam.SelectType.Promotion:
						menuType = TrainingCenterMenuType.Promotion;
						break;
					case MercSelectSceneParam.SelectType.OldStrengthen:
						menuType = TrainingCenterMenuType.OldStrengthen;
						break;
					default:
						menuType = TrainingCenterMenuType.OldStrengthen;
						break;
					}
					monsterInfo = selectParam.mainMonster;
					// An empty selection list is treated as no selection, so no automatic training
					// starts.
					if (selectParam.selection != null && selectParam.selection.Count > 0)
						selection = selectParam.selection;
					SceneParam.Destroy(selectParam);
			}

			// With no monster chosen anywhere, the team avatar becomes the main monster.
			if (monsterInfo == null) {
				monsterInfo = Session.Instance.teamInfo.getAvatar();
				param.SelectMonster(SelectTrainingMonsterType.MainMonster, monsterInfo);
			}

			// Only these menus may open the scene; any other value, including the blacksmith,
			// skill-learn and rune tabs, falls back to OldStrengthen.
			switch (menuType)
			{
			case TrainingCenterMenuType.OldStrengthen:
			case TrainingCenterMenuType.Strengthen:
			case TrainingCenterMenuType.Remodel:
			case TrainingCenterMenuType.Evolution:
			case TrainingCenterMenuType.Promotion:
			case TrainingCenterMenuType.Transcend:
			case TrainingCenterMenuType.Reborn:
			case TrainingCenterMenuType.Mix:
				break;
			default:
				menuType = TrainingCenterMenuType.OldStrengthen;
				break;
			}

			SelectMenu(menuType);

			_teamIterator = Session.Instance.teamInfo.getIterator();
			// Reports true for monsters whose race info is missing or marked as offering.
			_teamIterator.Filter = (MonsterInfo info) => {
				MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(info.raceType);
				if (raceInfo == null || raceInfo.isOffering) return true;
				return false;
			};

			_teamIterator.Seek(monsterInfo);
			ChangeMainMonster(monsterInfo);

			BattlePowerUpWidget.gameObject.SetActive(false);
			SkillPowerUpWidget.gameObject.SetActive(false);
			EquipPowerUpWidget.gameObject.SetActive(false);
			RemodelPowerUpWidget.gameObject.SetActive(false);
			IncMaxLevelWidget.gameObject.SetActive(false);

			if (selection != null && selection.Count > 0)
				StartCoroutine (AutoTraining (menuType, selection));
		}

		GameEventManager.Instance.CheckAndRun();

		if(this.BlackSmithScene != null)
			this.BlackSmithScene.OnPostLoadIndirect();

		if(this.SkillLearnScene != null)
			this.SkillLearnScene.OnPostLoadIndirect();

		if(this.RuneSystemWidget != null)
			this.RuneSystemWidget.OnPostLoad();


		// The tabs follow the stored param.MenuType, not the menuType chosen above, so a
		// blacksmith, skill-learn or rune tab stays selected across reloads.
		this.ChkBlackSmith.startsChecked = ChkBlackSmith.isChecked = (param.MenuType == TrainingCenterMenuType.BlackSmith);
		this.ChkSkillLearn.startsChecked = ChkSkillLearn.isChecked = (param.MenuType == TrainingCenterMenuType.SkillLearn);
		this.ChkRuneSystem.startsChecked = ChkRuneSystem.isChecked = (param.MenuType == TrainingCenterMenuType.RuneSystem);
		this.ChkTrainingCenter.startsChecked = ChkTrainingCenter.isChecked =
			(param.MenuType != TrainingCenterMenuType.BlackSmith &&
			 param.MenuType != TrainingCenterMenuType.SkillLearn &&
			 param.MenuType != TrainingCenterMenuType.RuneSystem);
	}

	/// <summary>
	/// Hides the result widget without destroying it, so the params can still hand it back to
	/// OnPostLoad.
	/// </summary>
	protected override void OnClose()
	{
		foreach (var context in MenuContext)
			context.Hide();

		foreach (var modelViewer in ModelViewers)
			modelViewer.Cleanup();

		if (_activeResultWidget != null)
			this._activeResultWidget.gameObject.SetActive(false);

		if(this.BlackSmithScene != null)
			this.BlackSmithScene.OnCloseIndirect();

		if(this.SkillLearnScene != null)
			this.SkillLearnScene.OnCloseIndirect();
	}

	/// <summary>
	/// Each SelectXMenu handler opens its menu and then copies the recorded _lastMenuType into the
	/// params so a reload reopens the same menu.
	/// </summary>
	void SelectStrengthenMenu() {
		SelectMenu(TrainingCenterMenuType.Strengthen); 
		TrainingCenterSceneParams param = SceneParam.Instance <TrainingCenterSceneParams>();
		param.MenuType = _lastMenuType;
	}
	void SelectOldStrengthenMenu() {
		SelectMenu(TrainingCenterMenuType.OldStrengthen); 
		TrainingCenterSceneParams param = SceneParam.Instance <TrainingCenterSceneParams>();
		param.MenuType = _lastMenuType;
	}
	void SelectEvolutionMenu() {
		SelectMenu(TrainingCenterMenuType.Evolution); 
		TrainingCenterSceneParams param = SceneParam.Instance <TrainingCenterSceneParams>();
		param.MenuType = _lastMenuType;
	}
	void SelectMixMenu() {
		SelectMenu(TrainingCenterMenuType.Mix); 
		TrainingCenterSceneParams param = SceneParam.Instance <TrainingCenterSceneParams>();
		param.MenuType = _lastMenuType;
	}
	void SelectRemodelMenu() {
		SelectMenu(TrainingCenterMenuType.Remodel); 
		TrainingCenterSceneParams param = SceneParam.Instance <TrainingCenterSceneParams>();
		param.MenuType = _lastMenuType;
	}
	void SelectRebornMenu() {
		SelectMenu(TrainingCenterMenuType.Reborn); 
		TrainingCenterSceneParams param = SceneParam.Instance <TrainingCenterSceneParams>();
		param.MenuType = _lastMenuType;
	}
	void SelectTranscendMenu() {
		SelectMenu(TrainingCenterMenuType.Transcend); 
		TrainingCenterSceneParams param = SceneParam.Instance <TrainingCenterSceneParams>();
		param.MenuType = _lastMenuType;
	}
	void SelectPromotionMenu() {
		SelectMenu(TrainingCenterMenuType.Promotion); 
		TrainingCenterSceneParams param = SceneParam.Instance <TrainingCenterSceneParams>();
		param.MenuType = _lastMenuType;
	}
	void SelectReshapeMenu() {
		SelectMenu(TrainingCenterMenuType.Reshape); 
		TrainingCenterSceneParams param = SceneParam.Instance <TrainingCenterSceneParams>();
		param.MenuType = _lastMenuType;
	}

	/// <summary>
	/// The opening switch hides the two sub-info objects for every listed menu type and leaves them
	/// unchanged for None.
	/// </summary>
	void SelectMenu(TrainingCenterMenuType menuType)
	{
		switch (menuType)
		{
		case TrainingCenterMenuType.Strengthen:
			if (SubInfoReqStatus != null) SubInfoReqStatus.SetActive(false);
			if (SubInfoStrengthenExp != null) SubInfoStrengthenExp.SetActive(false);
			break;
		case TrainingCenterMenuType.Evolution:
			if (SubInfoReqStatus != null) SubInfoReqStatus.SetActive(false);
			if (SubInfoStrengthenExp != null) SubInfoStrengthenExp.SetActive(false);
			break;
		case TrainingCenterMenuType.Mix:
			if (SubInfoReqStatus != null) SubInfoReqStatus.SetActive(false);
			if (SubInfoStrengthenExp != null) SubInfoStrengthenExp.SetActive(false);
			break;
		case TrainingCenterMenuType.Remodel:
			if (SubInfoReqStatus != null) SubInfoReqStatus.SetActive(false);
			if (SubInfoStrengthenExp != null) SubInfoStrengthenExp.SetActive(false);
			break;
		case TrainingCenterMenuType.Reborn:
			if (SubInfoReqStatus != null) SubInfoReqStatus.SetActive(false);
			if (SubInfoStrengthenExp != null) SubInfoStrengthenExp.SetActive(false);
			break;
		case TrainingCenterMenuType.Transcend:
			if (SubInfoReqStatus != null) SubInfoReqStatus.SetActive(false);
			if (SubInfoStrengthenExp != null) SubInfoStrengthenExp.SetActive(false);
			break;
		case TrainingCenterMenuType.Promotion:
		case TrainingCenterMenuType.Reshape:
			if (SubInfoReqStatus != null) SubInfoReqStatus.SetActive(false);
			if (SubInfoStrengthenExp != null) SubInfoStrengthenExp.SetActive(false);
			break;
		case TrainingCenterMenuType.OldStrengthen:
			if (SubInfoReqStatus != null) SubInfoReqStatus.SetActive(false);
			if (SubInfoStrengthenExp != null) SubInfoStrengthenExp.SetActive(false);
			break;
		}

		// None clears every tab and hides every panel, but leaves _lastMenuType and the result
		// widget alone; ShowResult relies on this so the widget it just stored is not destroyed.
		if (menuType == TrainingCenterMenuType.None) {
			for (int index = 0; index < MenuContext.Length; ++index)
			{
				Menu[index].isChecked = false;
				MenuContext[index].Hide();
			}
		} else {
			_lastMenuType = menuType;

			// Choosing a real menu ends any result display by cleaning up and destroying its
			// widget.
			if (_activeResultWidget) {
				_activeResultWidget.Cleanup();
				GameObject.Destroy(_activeResultWidget.gameObject);
				_activeResultWidget = null;
			}

			// Exactly one panel is shown: the one whose index equals the enum value. For example,
			// if Evolution were 2, only MenuContext[2] and Menu[2] would be active.
			for (int index = 0; index < MenuContext.Length; ++index)
			{
				if ((int)menuType == index)
				{
					Menu[index].isChecked = true;
					MenuContext[index].Show();
				}
				else
				{
					Menu[index].isChecked = false;
					MenuContext[index].Hide();
				}
			}
		}
	}

	/// <summary>
	/// Takes ownership of a new result widget: it keeps the widget hidden until the curtain has
	/// closed, replaces and destroys any earlier result, and records it in the params so a reload
	/// restores it.
	/// </summary>
	public void ShowResult(MonsterTrainingResultWidgetBase widget) {
		widget.gameObject.SetActive(false);
		UIUtil.AttachToCamera(widget.gameObject);

		if (_activeResultWidget != null) {
			_activeResultWidget.Cleanup();
			GameObject.Destroy(_activeResultWidget.gameObject);
			_activeResultWidget = null;
		}

		_activeResultWidget = widget;

		TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
		param.ResultWidget = _activeResultWidget;

		// The curtain closes over 1 s, runs the callback while the screen is covered, then opens
		// over 1 s; the callback hides the menu UI and then shows the result.
		Curtain curtain = Curtain.Create();
		curtain.CloseDuration = 1.0f;
		curtain.OpenDuration = 1.0f;
		curtain.CloseAndOpen(delegate() {
			RemodePoint.SetActive(false);
			SwitchButtonRoot.SetActive(false);
			MenuRoot.SetActive(false);
			MainMonsterInfoRoot.SetActive(false);
			SubInfoRoot.SetActive(false);
			ChkRoot.SetActive(false);
			SelectMenu(TrainingCenterMenuType.None);
	
			_activeResultWidget.Show();
		});
	}

	/// <summary>
	/// With a result showing, it returns to the training menus behind a curtain; otherwise it
	/// clears the offering and mix selections and leaves the scene.
	/// </summary>
	public void BackToPrev() {
		BattlePowerUpWidget.gameObject.SetActive(false);
		SkillPowerUpWidget.gameObject.SetActive(false);
		EquipPowerUpWidget.gameObject.SetActive(false);
		RemodelPowerUpWidget.gameObject.SetActive(false);
		IncMaxLevelWidget.gameObject.SetActive(false);
	
		if (_activeResultWidget != null) {
			Curtain curtain = Curtain.Create();
			curtain.CloseAndOpen(delegate() {
				// Re-checked inside the callback, which runs later, when the curtain has closed.
				if (_activeResultWidget != null) {
					// Makes the monster from the result the main monster, so the menus reopen on
					// the trained monster.
					SceneParam.Instance<TrainingCenterSceneParams>().SelectMonster(SelectTrainingMonsterType.MainMonster, _activeResultWidget.MonsterInfo);
		
					if (_activeResultWidget.MonsterInfo != null) {
						_teamIterator.Seek(_activeResultWidget.MonsterInfo);
					}
				}
	
				RemodePoint.SetActive(true);
				SwitchButtonRoot.SetActive(true);
				MenuRoot.SetActive(true);
				MainMonsterInfoRoot.SetActive(true);
				SubInfoRoot.SetActive(true);
				ChkRoot.SetActive(true);
	
				// Reopening the last menu also destroys the result widget and clears
				// _activeResultWidget, so the params reference is cleared right after.
				SelectMenu(_lastMenuType);
	
				BattlePowerUpWidget.After(false);

				SceneParam.Instance<TrainingCenterSceneParams>().ResultWidget = null;
			});
		} else {
			SceneParam.Instance<TrainingCenterSceneParams>().UnselectMonster (SelectTrainingMonsterType.StrengthenOfferingMonster);
			SceneParam.Instance<TrainingCenterSceneParams>().UnselectMonster (SelectTrainingMonsterType.MixSecondMonster);
			SceneParam.Instance<TrainingCenterSceneParams>().UnselectMonster (SelectTrainingMonsterType.EvolutionOfferingMonster);
			SceneLoader.Instance.BackToPrev(SceneType.Unknown);
		}
	}

	/// <summary>
	/// Opens the monster picker with no filter; the chosen monster comes back through the shared
	/// params when this scene is loaded again.
	/// </summary>
	void SelectMainMonster()
	{
		SelectTrainingMonsterSceneParams param = SceneParam.Instance<SelectTrainingMonsterSceneParams>();
		param.SelectType = SelectTrainingMonsterType.MainMonster;
		param.Filter = null;

		SceneLoader.Instance.Load(SceneType.SelectTrainingMonster);
	}

	/// <summary>
	/// MovePrev and MoveNext return null when no further monster is available, and the main monster
	/// then stays as it is.
	/// </summary>
	void MovePrevMonster()
	{
		MonsterInfo monsterInfo = _teamIterator.MovePrev();
		if (monsterInfo != null)
			ChangeMainMonster(monsterInfo);
	}

	void MoveNextMonster()
	{
		MonsterInfo monsterInfo = _teamIterator.MoveNext();
		if (monsterInfo != null)
			ChangeMainMonster(monsterInfo);
	}

	/// <summary>
	/// Seeks the iterator so prev and next steps start from this monster, stores it as the main
	/// monster, refreshes only the panels that are currently active, and hides the power-up popups
	/// from the previous monster.
	/// </summary>
	void ChangeMainMonster(MonsterInfo monster) {
		_teamIterator.Seek(monster);

		TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
		param.SelectMonster(SelectTrainingMonsterType.MainMonster, monster);

		foreach (var context in MenuContext)
		{
			if (context.gameObject.activeSelf)
			{
				context.Invalidate();
			}
		}

		BattlePowerUpWidget.gameObject.SetActive(false);
		IncMaxLevelWidget.gameObject.SetActive(false);

		if(this.BlackSmithScene != null)
			this.BlackSmithScene.Invalidate();

		if(this.SkillLearnScene != null)
			this.SkillLearnScene.Invalidate();

		if(this.RuneSystemWidget != null)
			this.RuneSystemWidget.Invalidate();
	}

	/// <summary>
	/// Blocks UI input for the whole run, waits 0.2 s, then waits for the matching auto routine to
	/// finish before unblocking. Menus other than Promotion and OldStrengthen only block and
	/// unblock.
	/// </summary>
	IEnumerator AutoTraining(TrainingCenterMenuType menuType, List<MonsterInfo> costs) {
		UIBlocker.Block ();
		yield return new WaitForSeconds (0.2f);
		switch (menuType) {
		case TrainingCenterMenuType.Promotion:
			yield return StartCoroutine(MonsterPromotionWidget.Instance.AutoPromote(costs));
			break;
		case TrainingCenterMenuType.OldStrengthen:
			yield return StartCoroutine(MonsterStrengthenWidget2.Instance.AutoStrengthen(costs));
			break;
		}
		UIBlocker.Unblock ();
	}

	/// <summary>
	/// The blacksmith, skill-learn and rune tabs store only their own menu type in the params and
	/// hide the sub-info area; they do not change _lastMenuType.
	/// </summary>
	void OnSelectBlackSmith()
	{
		SubInfoRoot.SetActive(false);

		TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
		param.MenuType = TrainingCenterMenuType.BlackSmith;

		GameEventManager.Instance.CheckAndRun ();
	}

	void OnSelectSkillLearn()
	{
		SubInfoRoot.SetActive(false);

		TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
		param.MenuType = TrainingCenterMenuType.SkillLearn;

		GameEventManager.Instance.CheckAndRun ();
	}

	void OnSelectRuneSystem()
	{
		SubInfoRoot.SetActive(false);
		
		TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
		param.MenuType = TrainingCenterMenuType.RuneSystem;
		
		GameEventManager.Instance.CheckAndRun ();
	}

	/// <summary>
	/// Returning to training restores the last training menu in the params and shows the sub-info
	/// area again.
	/// </summary>
	void OnSelectTrainingCenter()
	{
		SubInfoRoot.SetActive(true);

		TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
		param.MenuType = this._lastMenuType;

		GameEventManager.Instance.CheckAndRun ();
	}

	/// <summary>
	/// Hands the skill, equip and remodel values for the monster's current promotion grade, and the
	/// monster itself, to the power-up widgets before training; if the grade has no promotion data,
	/// only the battle widget gets its values.
	/// </summary>
	internal void PowerUpBefore(MonsterInfo monsterInfo)
	{
		PromoteInfo promotionGradeData = BalanceManager.getMonsterParameter().getPromotionInfo(monsterInfo.promotionGrade);
		if (promotionGradeData != null) {
			SkillPowerUpWidget.Before (promotionGradeData.skill);
			EquipPowerUpWidget.Before (promotionGradeData.equip);
			RemodelPowerUpWidget.Before (promotionGradeData.remodel);
		}
		BattlePowerUpWidget.Before(monsterInfo);
	}

	internal void PowerUpAfter(MonsterInfo monsterInfo)
	{
		StartCoroutine(DoPowerUpAfter(monsterInfo));
	}
	
	/// <summary>
	/// Runs the skill, equip and remodel After animations one after another, each starting only
	/// when the one before has finished, then updates the battle power widget last.
	/// </summary>
	IEnumerator DoPowerUpAfter(MonsterInfo monsterInfo)
	{
		PromoteInfo promotionGradeData = BalanceManager.getMonsterParameter().getPromotionInfo(monsterInfo.promotionGrade);
		if (promotionGradeData != null) {
			yield return StartCoroutine(SkillPowerUpWidget.After(promotionGradeData.skill));
			yield return StartCoroutine(EquipPowerUpWidget.After(promotionGradeData.equip));
			yield return StartCoroutine(RemodelPowerUpWidget.After(promotionGradeData.remodel));
		}
		BattlePowerUpWidget.After (false);
	}
}
