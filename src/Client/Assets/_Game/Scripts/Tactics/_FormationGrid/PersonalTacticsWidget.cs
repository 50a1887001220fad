/*
 * Runs a popup panel for one formation member. BeginEdit fills it from a MonsterInfo and its
 * MonsterTacticsInfo: either the attack-priority and aggression sliders with the leader button,
 * or, when there are no tactics or team 1 is shown, the incompatible-relation view. The slider
 * handlers write straight into that shared tactics object, mark the formation grid dirty and
 * refresh the selected grid icon and the minimap. Update closes the panel when a click lands on
 * its own collider. EndEdit hides it, clears the held monster and tactics, and tells the grid that
 * editing ended.
 */
using UnityEngine;

using Core;

/// <summary>
/// Displays and controls member's information
/// such as, attack priority, aggression step, suppporter
/// </summary>
public class PersonalTacticsWidget : MonoBehaviour
{
	public GameObject name_tactic;
	public GameObject name_info;

	public UISlider SliderAttackPriority;
	public UISlider SliderAggressionStep;
	public UILabel LabelAttackPriority;
	public UILabel LabelAggressionStep;

	public UIState StateInfoButton;
	public UIState StateLeaderButton;
	public UIState StateDetail;
	/// <summary>
	/// State indices passed to StateDetail.ChangeState to choose which detail page the panel shows.
	/// </summary>
	const int DetailState_PersonalTactic = 0;
	const int DetailState_Locked = 1;
	const int DetailState_IncompatibleRelation = 2;

	public IncompatibleRelationInfoWidget incompatibleRelationInfoWidget;
	public SkillItemWidget LeaderSkill;

	public GameObject MonsterInfoRoot;

	private MonsterInfo _monsterInfo;
	public MonsterInfo monsterInfo
	{
		get { return _monsterInfo; }
	}
	
	private MonsterTacticsInfo _tacticsInfo;
	/// <summary>
	/// Set while the grid icon of the same monster is held down, so that press does not also close
	/// the panel.
	/// </summary>
	private bool _lockAutoClose = false;
	
	public MonsterOverviewWidget MonsterOverviewWidget;
	public MonsterDetailWidget MonsterDetailWidget;
	
	void Update()
	{
		if (_lockAutoClose)
		{
			return;
		}
		
		// slider 를 잡고 있을 때는 정책상 팝업을 닫지 않도록 함 (슬라이더의 위젯 영역이 넓음)
		if (UITouch.IsExclusive(SliderAttackPriority.gameObject) ||
		    UITouch.IsExclusive(SliderAggressionStep.gameObject))
		{
			return;
		}
		
		// touch 되면 닫히도록 한다.
		if (Input.GetMouseButtonDown(0))
		{
			// Closes only when the ray hits this widget's own collider. Clicks on child widgets
			// that carry their own colliders hit those instead, so they leave the panel open.
			RaycastHit info;
			if (Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(AspectUtility.mousePosition), out info) &&
			    info.collider == collider)
			{
				EndEdit();
			}
		}
	}
	
	public void BeginEdit(MonsterInfo monsterInfo, MonsterTacticsInfo tactics)
	{
		BattleSceneParam param = SceneParam.Find<BattleSceneParam>();
		
		gameObject.SetActive(true);
		_monsterInfo = monsterInfo;
		_tacticsInfo = tactics;
		SliderAggressionStep.invokeEventWhenInput = true;
		SliderAttackPriority.invokeEventWhenInput = true;
		
		// 우리팀부대 1은 전략 표시, 원정대 도우미는 LV.
		bool isColosseum = TacticsScene.Instance.formationGrid.TeamShown == 1;
		// Team 1 is treated as colosseum here. A helper is any monster that the battle param lists
		// as a helper; with no battle param, nothing counts as a helper.
		bool isHelper = param != null && param.isHelper(monsterInfo._id);

		if (isHelper || isColosseum)
		{
			StateInfoButton.ChangeState(UIStateType.Disabled);
		}
		else
		{
			StateInfoButton.ChangeState(UIStateType.Enabled);
		}
		
		if (_tacticsInfo != null && !isColosseum)
		{
			SliderAggressionStep.enabled = false;
			// Each slider is loaded from its ratio getter, so it starts at the stored step. The
			// paired label uses the raw step index in its localization key.
			SliderAggressionStep.sliderValue = _tacticsInfo.getAggressionStepRatio();
			SliderAttackPriority.enabled = false;
			SliderAttackPriority.sliderValue = _tacticsInfo.getAttackPriorityStep();
			LabelAggressionStep.text = StringResourceManager.localize(string.Format("MonsterTacticsAggressionStep_{0}", _tacticsInfo.aggressionStep), false);
			LabelAttackPriority.text = StringResourceManager.localize(string.Format("MonsterTacticsAtkPriorityStep_{0}", _tacticsInfo.attackPriorityStep), false);

			if (UnlockHelper.IsLocked(UnlockType.PersonalTactics))
			{
				StateDetail.ChangeState(DetailState_Locked);
			}
			else
			{
				StateDetail.ChangeState(DetailState_PersonalTactic);
			}
			
			// 원정대 도우미와 교전 불능은 셋팅 불가
			bool isDead = BattleSceneParam.isDead(_monsterInfo._id);
			// Helpers and dead members may view their tactics but cannot change them, so the
			// detail controls are hidden for them.
			bool disabledSetting = isHelper || isDead;
			StateDetail.SetActive(!disabledSetting);
			
			name_tactic.SetActive(true);
			name_info.SetActive(false);

			bool disablePressLeaderState = false;
			if (TacticsScene.Instance.formationGrid.EditMode == TacticsEditModeType.ShiftMember
			    && BattleSceneParam.isDead(monsterInfo._id))
			{
				disablePressLeaderState = true;
			}

			StateLeaderButton.SetActive(true);
			StateLeaderButton.ChangeState(disablePressLeaderState || isHelper
			                              ? UIStateType.Disabled 
			                              : UIStateType.Enabled);
			StateInfoButton.ChangeState(isHelper ? UIStateType.Disabled : UIStateType.Enabled);
		}
		else
		{
			SliderAggressionStep.enabled = false;
			// With no tactics to edit, both sliders and labels are reset to step 0 so nothing is
			// left over from the previous member.
			SliderAggressionStep.sliderValue = 0;
			SliderAttackPriority.enabled = false;
			SliderAttackPriority.sliderValue = 0;
			LabelAggressionStep.text = StringResourceManager.localize("MonsterTacticsAggressionStep_0", false);
			LabelAttackPriority.text = StringResourceManager.localize("MonsterTacticsAtkPriorityStep_0", false);

			LeaderSkill.SetEmpty();
			StateDetail.ChangeState(DetailState_IncompatibleRelation);
			this.incompatibleRelationInfoWidget.Set(monsterInfo);

			name_tactic.SetActive(false);
			name_info.SetActive(true);

			StateLeaderButton.SetActive(false);
			StateInfoButton.ChangeState(UIStateType.Enabled);
			StateInfoButton.SetActive(!isColosseum);
		}

		// Needs _monsterInfo to be set, which the assignment near the top of BeginEdit guarantees.
		InvalidateLeaderSkillInfo();
		
		MonsterInfoWidget infoWidget = GetComponent<MonsterInfoWidget>();
		if (infoWidget != null)
		{
			infoWidget.Set(monsterInfo, false);
		}
		
		this.MonsterOverviewWidget.Set(monsterInfo);
		this.MonsterDetailWidget.Set(monsterInfo);
		

		// Tutorial
		GameEventManager.Instance.OnOpenPersonalTactics();	
	}

	public void EndEdit (bool dontCallFormationGrid = false)
	{
		// Returns early when already hidden, so repeated calls, such as Close after an auto-close,
		// do nothing. When dontCallFormationGrid is true, the grid's EndEditTactics is not called.
		if (!gameObject.activeSelf) return;
		gameObject.SetActive(false);
		if (!dontCallFormationGrid) TacticsScene.Instance.formationGrid.EndEditTactics();
		_monsterInfo = null;
		_tacticsInfo = null;

		TacticsSceneParam param = SceneParam.Instance<TacticsSceneParam>();
		param.LastEditMonster = null;
	}

	public void UpdateInfo()
	{
		// EndEdit deactivates the panel and nulls _monsterInfo. This guard keeps a refresh of a
		// closed panel from reaching InvalidateLeaderSkillInfo with no monster.
		if (!gameObject.activeSelf) return;

		if ((bool)GetComponent<MonsterInfoWidget>())
			GetComponent<MonsterInfoWidget>().Set(_monsterInfo, false);

		InvalidateLeaderSkillInfo();
	}

	void InvalidateLeaderSkillInfo()
	{
		SkillSlotInfo leaderSkill = _monsterInfo.findLeaderSkill();
		if (leaderSkill != null)
		{
			LeaderSkill.Set( leaderSkill.skillType, leaderSkill.level, false, false );
		}
		else
		{
			LeaderSkill.SetEmpty();
		}
	}

	/// <summary>
	/// Needs _tacticsInfo, which only the tactics branch of BeginEdit assigns. The step is read
	/// before and after the ratio is applied, and a sound plays only when the step actually
	/// changes, up or down.
	/// </summary>
	void OnSliderChange_AggressionStep()
	{
		int previous = _tacticsInfo.aggressionStep;
		TacticsScene.Instance.formationGrid.IsDirty = true;
		_tacticsInfo.setAggressionStepByRatio( SliderAggressionStep.sliderValue );
		
		if (previous < _tacticsInfo.aggressionStep)
		{
			UISoundPack.Instance.PlaySound(UISoundType.TacticsBarUp);
		}
		else if (previous > _tacticsInfo.aggressionStep)
		{
			UISoundPack.Instance.PlaySound(UISoundType.TacticsBarDown);
		}
		
		LabelAggressionStep.text = StringResourceManager.localize(string.Format("MonsterTacticsAggressionStep_{0}", _tacticsInfo.aggressionStep), false);

		// Redraws the selected icon in tactics mode at once, then switches the whole grid to
		// tactics view, so the new step text shows on the portrait.
		TacticsScene.Instance.formationGrid.selectedIcon.UpdateInfo( FormationInfoType.Tactics );
		TacticsScene.Instance.formationGrid.ChangeInfoType( FormationInfoType.Tactics );
		TacticsScene.Instance.formationGrid.InvalidateMinimap(false);

		GameEventManager.Instance.OnChangeTacticsAggressive(_monsterInfo, _tacticsInfo.aggressionStep);
	}

	void OnSliderChange_AttackPriority()
	{
		int previous = _tacticsInfo.attackPriorityStep;
		TacticsScene.Instance.formationGrid.IsDirty = true;
		_tacticsInfo.setAttackPriorityStepByRatio( SliderAttackPriority.sliderValue );
		
		if (previous < _tacticsInfo.attackPriorityStep)
		{
			UISoundPack.Instance.PlaySound(UISoundType.TacticsBarUp);
		}
		else if (previous > _tacticsInfo.attackPriorityStep)
		{
			UISoundPack.Instance.PlaySound(UISoundType.TacticsBarDown);
		}

		LabelAttackPriority.text = StringResourceManager.localize(string.Format("MonsterTacticsAtkPriorityStep_{0}", _tacticsInfo.attackPriorityStep), false);
		
		TacticsScene.Instance.formationGrid.selectedIcon.UpdateInfo( FormationInfoType.Tactics );
		// Redraws the selected icon and switches the grid to tactics view, as in the aggression
		// handler, so the new step shows on the portrait.
		TacticsScene.Instance.formationGrid.ChangeInfoType( FormationInfoType.Tactics );
		TacticsScene.Instance.formationGrid.InvalidateMinimap(false);

		GameEventManager.Instance.OnChangeTacticsAttackPriority(_monsterInfo, _tacticsInfo.attackPriorityStep);
	}

	void ToggleMonsterInfo()
	{
		MonsterInfoRoot.SetActive( !MonsterInfoRoot.activeSelf );
	}

	void ToggleMonsterOverviewAndDetail()
	{
		// Shows at most one of overview and detail at a time. If both start hidden, the overview
		// is shown and the detail stays hidden.
		this.MonsterDetailWidget.gameObject.SetActive(this.MonsterOverviewWidget.gameObject.activeSelf);
		this.MonsterOverviewWidget.gameObject.SetActive(!this.MonsterOverviewWidget.gameObject.activeSelf);
	}
	
	void SetLeader()
	{
		TacticsScene.Instance.formationGrid.IsDirty = true;

		// Clears the leader flag on every personal entry of the team before setting it on the
		// edited one, so at most this entry keeps the flag.
		foreach ( MonsterTacticsInfo tacticsInfo in TacticsScene.Instance.formationGrid.teamTacticsInfo.personal )
			tacticsInfo.isLeader = false;
		_tacticsInfo.isLeader = true;
		TacticsScene.Instance.formationGrid.UpdateInfo();

		TacticsScene.Instance.formationGrid.LeaderSkillInfoWidget.Invalidate();

		UISoundPack.Instance.PlaySound(UISoundType.SetTacticsLeader);
	}

	public void Close()
	{
		EndEdit();
	}

	void LockAutoClose()
	{
		_lockAutoClose = true;
	}

	void UnlockAutoClose()
	{
		_lockAutoClose = false;
	}

	public void OnFormationGridIconPressed(FormationGridIcon icon, bool pressed)
	{
		// Compares by reference, so the lock applies only to the icon holding this exact
		// MonsterInfo instance.
		if ((object)icon.monsterInfo == (object)_monsterInfo)
		{
			if (pressed) {
				LockAutoClose();
			}
			else {
				UnlockAutoClose();
			}
		}
	}
}
