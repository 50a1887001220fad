using UnityEngine;
using Core;

/// <summary>
/// One monster's icon on the formation grid. It shows the value for the grid's current info type,
/// can be dragged between cells, and opens personal tactics editing when tapped.
/// </summary>
public class FormationGridIcon : MonoBehaviour {
	/// <summary> The tactics list widget for parenting etc. </summary>
	private TacticsListWidgetBase _parentTacticsList;
	public TacticsListWidgetBase ParentTacticsList { get { return _parentTacticsList; } set { _parentTacticsList = value; } }

	/// <summary> The monster portrait </summary>
	public MonsterPortraitWidget Portrait;

	public GameObject GradeStar;

	/// <summary>
	/// 도우미 표시. 도우미의 경우 MonsterInfo 정보가 '실제 MonsterInfo가 아님'에 유의해야 한다.
	/// </summary>
	public GameObject HelperMark;

	/// <summary> 속성에 대한 특화인지 표시하는 것들 </summary>
	public GameObject AttrMark;

	/// <summary> Is on edit tactics </summary>
	public GameObject Focus;

	public GameObject Disabled;

	public GameObject WaveWasEntry;
	public GameObject WaveNewMember;

	private FormationInfoType _infoType;

	/// <summary> Is used by FormationTacticsIcon from bottom </summary>
	public Cell cell { get; set; }

	/// <summary>
	/// Monster info associated with this icon
	/// </summary>
	/// <value>The monster info.</value>
	public MonsterInfo monsterInfo { get; private set; }

	public bool cellChanged { private get; set; }

	/// <summary>
	/// 알림 팝업 등에 의해 FormationGrid 의 터치가 막혀 있을 때
	/// 클릭이 무시되는 문제를 위해서, 사용해본 결과 TacticsListWidgetBase.RearrangeIconDepth 에서만
	/// 원인을 찾을 수 없어서 FormationGridIcon 쪽에도 명시적으로 끄는 코드를 추가.
	/// </summary>
	public bool disablePress { get; set; }

	/// <summary>
	/// A monster counts as a helper when its _id matches an entry in the battle's helper list.
	/// Outside a battle this is always false.
	/// </summary>
	public bool isHelper {
		get {
			BattleSceneParam param = SceneParam.Find<BattleSceneParam> ();
			if(param == null) {
				return false;
			}

			// 우리팀 태형 정보를 가지고 있는 도우미는 도우미임
			foreach(MonsterHelperInfo helperInfo in param.monsterHelperList) {
				if(helperInfo.MonsterInfo._id == monsterInfo._id) {
					return true;
				}
			}
			return false;
		}
	}

	public bool isLeader {
		get {
			if (this._tactics == null) return false;
			return this._tactics.isLeader;
		}
	}

	/// <summary>
	/// MonsterInfo 와 FormationGridIcon 인스턴스를 같이 만들어낼 때 연결하기 위해 호출. 
	/// </summary>
	public void Init(MonsterInfo info)
	{
		this.monsterInfo = info;
		// This can be null when the grid holds no personal tactics for this id. UpdateInfo then
		// shows Level instead of Tactics, and isLeader reports false.
		this._tactics = TacticsScene.Instance.formationGrid.GetPersonalTactics(monsterInfo._id);

		cellChanged = false;

		// Pop and put animations scale relative to this, so it has to be set before either one
		// plays.
		_originalScale = Vector3.one;

		_pressed = false;
		_editMode = EditModeType.None;

		Portrait.Set(monsterInfo.raceType, monsterInfo.roleType);

		// This has to run after _tactics is assigned, because the leader mark and the Tactics
		// fallback both read it.
		UpdateInfo(TacticsScene.Instance.formationGrid.InfoType);
		HelperMark.SetActive(this.isHelper);
		Focus.SetActive(false);

		// 인력 배치 변경의 경우
		if (TacticsScene.Instance.formationGrid.EditMode == TacticsEditModeType.ShiftMember)
		{
			if (BattleSceneParam.isDead(monsterInfo._id)) Disabled.SetActive(true);
			else Disabled.SetActive(false);
		}
		else {
			Disabled.SetActive(false);
		}

		AttrMark.SetActive(true);

		InvalidateWaveInfos();
	}

	/// <summary>
	/// At most one wave mark is shown. If a member passes both checks, the original-member mark
	/// wins.
	/// </summary>
	public void InvalidateWaveInfos()
	{
		// 인력 배치 변경이 활성화 된 경우에만
		if (!TacticsScene.Instance.formationGrid.ShouldCheckRemainedMemberChangeNum())
		{
			this.WaveWasEntry.SetActive(false);
			this.WaveNewMember.SetActive(false);
		}
		else {
			if (TacticsScene.Instance.formationGrid.IsOriginalMember(monsterInfo))
			{
				this.WaveWasEntry.SetActive(true);
				this.WaveNewMember.SetActive(false);
			}
			else if (TacticsScene.Instance.formationGrid.IsNewMember(monsterInfo))
			{
				this.WaveWasEntry.SetActive(false);
				this.WaveNewMember.SetActive(true);
			}
			else {
				this.WaveWasEntry.SetActive(false);
				this.WaveNewMember.SetActive(false);
			}			
		}
	}

	///<summary> 전략이 적용되는 경우, HP증가(%) 를 반환하도록 수정. </summary>
	public static int GetIncMaxHpRateOfTactics(TeamTacticsInfo tactics)
	{
		var leader = tactics.findLeader(Session.Instance.teamInfo);
		int incMaxHpRateOfTacticsSkill = 0;
		if (leader != null)
		{
			var leaderSkill = leader.getSkill (16280);
			if (leaderSkill != null)
			{
				var result = BalanceManager.getSkillTable().getResult(16280, leaderSkill.level, leader);
				foreach (var buffResult in result.buffOp)
				{
					if (buffResult.abilityType == BuffAbility.HpMax)
					{
						// This is an assignment, not an add, so if the skill result has several
						// HpMax ops only the last one counts.
						incMaxHpRateOfTacticsSkill = buffResult.amount;
					}
				}
			}
		}


		var setBuffInfo = tactics.getSetBuff();
		if (setBuffInfo != null)
		{
			foreach (var op in setBuffInfo.buffOp)
			{
				if (op.abilityType == BuffAbility.HpMax)
				{
					incMaxHpRateOfTacticsSkill += op.getAmount(0);
				}
			}
		}

		return incMaxHpRateOfTacticsSkill;
	}


	/// <summary> UI representation of progress in applying personal tactics. </summary>
	public void UpdateInfo(FormationInfoType newInfoType)
	{
		_infoType = newInfoType;
		// The Tactics view has nothing to show without tactics, so it falls back to Level.
		if (_infoType == FormationInfoType.Tactics && _tactics == null)
		{
			_infoType = FormationInfoType.Level;
		}

		Portrait.SetLeaderMark(this.isLeader);

		// grade star is only show for 전력 button.
		if (this.GradeStar != null)
		{
			if (_infoType == FormationInfoType.BattlePower)
			{
				// 월드보스가 아닌데 팀 1은 본진교전 시에는 보여줘야 한다.
				if (TacticsScene.Instance.formationGrid.TeamShown == 0)
				{
					if (!this.GradeStar.activeSelf)
					{
						this.GradeStar.SetActive (true);
					}
					MonsterDescTool.SetGrade (monsterInfo.grade, this.GradeStar);
				}
				else
				{
					BattleSceneParam param = SceneParam.Find<BattleSceneParam> ();
					// Outside team 0, only the Colosseum battle type shows grade stars.
					if (param != null && param.battleType == BattleType.Colosseum)
					{
						if (!this.GradeStar.activeSelf)
						{
							this.GradeStar.SetActive (true);
						}
						MonsterDescTool.SetGrade (monsterInfo.grade, this.GradeStar);
					}
					else
					{
						this.GradeStar.SetActive (false);
					}
				}
			}
			else
			{
				this.GradeStar.SetActive (false);
			}
		}

		switch (_infoType)
		{
		case FormationInfoType.BattlePower:
			{
				Portrait.SetNumber(monsterInfo.getBattlePower(),
					ColorPack.Instance.GetColor(monsterInfo.getBattlePower(), MonsterDescTool.getMaxAbility(monsterInfo, "battlePower")));
			} break;

		case FormationInfoType.Cost:
			{
				if (TacticsScene.Instance.formationGrid.TeamShown == 0)
				{
					Portrait.SetNumber(monsterInfo.getCost(),
						ColorPack.Instance.GetColor(monsterInfo.getCost(), MonsterDescTool.getMaxAbility(monsterInfo, "cost")));
				}
				else
				{
					Portrait.HideTextAndNumber();
				}


			} break;

		case FormationInfoType.Tactics:
			{
				// attackestStep_0 이면 파란색, 4이면 빨간색
				if (_tactics != null && TacticsScene.Instance.formationGrid.TeamShown == 0)
				{
					string step1Text = StringResourceManager.localize(string.Format("MonsterTacticsAtkPriorityStep_{0}", _tactics.attackPriorityStep), false);
					Color step1Color = new Color(0.9f, 0.9f, 0.9f);
					if (_tactics.attackPriorityStep == 0) step1Color = new Color(0, 0.4f, 1.0f);
					if (_tactics.attackPriorityStep == 4) step1Color = Color.red;

					string step2Text = StringResourceManager.localize(string.Format("MonsterTacticsAggressionStep_{0}", _tactics.aggressionStep), false);
					Color step2Color = new Color(0.9f, 0.9f, 0.9f);
					if (_tactics.aggressionStep == 0) step2Color = new Color(0, 0.4f, 1.0f);
					if (_tactics.aggressionStep == 4) step2Color = Color.red;

					Portrait.SetText(step1Text, step1Color, step2Text, step2Color);
				}
				else
				{
					Portrait.HideTextAndNumber();
				}
			} break;

		case FormationInfoType.Hp:
			{
				// 지금 HP인 경우의 텍스트는, 교전 전과 교전 후가 보여지는 방식이 다르다.

				if(TacticsScene.Instance.formationGrid.EditMode == TacticsEditModeType.ShiftMember
					|| TacticsScene.Instance.formationGrid.EditMode == TacticsEditModeType.Explorer)
				{
					// 교전 수행 화면의 경우, (최대치 또는 교전 전 체력) + (전략 보정) 으로 표시
					var teamTactics = TacticsScene.Instance.formationGrid.teamTacticsInfo;

					// 전략에 의해 HP보정이 된 수치 가져오기
					int curIncMaxHpRate = GetIncMaxHpRateOfTactics(teamTactics);
					var MaxHp_origin = this.monsterInfo.getMaxHp();

					// 전략에 의해 수정된 max HP
					int MaxHp_fixed = MaxHp_origin + MaxHp_origin * curIncMaxHpRate / 100;
					int CurHp_fixed = 0;

					if(TacticsScene.Instance.formationGrid.EditMode == TacticsEditModeType.ShiftMember) {
						// 인력 교환 화면의 경우는 MaxHp 정보를 그대로 사용
						// MonsterInfo 자체가 2n건씩 탄생해서, monsterInfo에서 체력 정보를 가져오면 일치하지 않음...
						var MonsterInfo_now = SceneParam.Find<BattleSceneParam>().worldProxy.findMonster(monsterInfo._id);
						// Returning here leaves the portrait text as it was. Because _infoType is
						// already updated, Update will not retry until the grid's info type
						// changes.
						if(MonsterInfo_now == null) {
							return;
						}

						int MaxHp_now = MonsterInfo_now.getMaxHp();
						int CurHp_now = MonsterInfo_now.getCurHp();

						if(MaxHp_fixed > MaxHp_now) {
							// 체력이 정해진 한계를 넘으면 숫자를 올림
							CurHp_fixed = (int)Mathf.Ceil( CurHp_now * (float)MaxHp_fixed/(float)MaxHp_now );
						}
						else if(MaxHp_fixed < MaxHp_now) {
							// 체력이 정해진 한계보다 작아지면 숫자를 내림
							CurHp_fixed = (int)Mathf.Floor( CurHp_now * (float)MaxHp_fixed/(float)MaxHp_now );
						}
						else {
							CurHp_fixed = CurHp_now;
						}

						if(CurHp_now > 0 && CurHp_fixed <= 0) {
							// HP가 0보다 큰데 계산식에서 0보다 작거나 같아지면, 1로 설정
							CurHp_fixed = 1;
						}
					}
					else {
						// 원정대의 경우
						ExplorerModeSchema explorerModeData = Session.Instance.teamInfo.explorerMode;
						// Remaining HP is clamped so it never exceeds the bonus-adjusted max.
						CurHp_fixed = Mathf.Min(explorerModeData.getRemainHp(monsterInfo._id), MaxHp_fixed);
					}

					// For example, 575 * 100 / 1150 = 50, which is at or below 50 and shows red.
					// Values up to 70 show blue, and anything higher shows white.
					int CurHpRate_fixed = CurHp_fixed * 100 / MaxHp_fixed;
					Color barColor = Color.white;
					if(CurHpRate_fixed <= 50) { barColor = Color.red; }
					else if(CurHpRate_fixed <= 70) { barColor = ColorPack.HexToColor("00a8ff"); }

					// The first text is "/max" and the second is the current value, both in the
					// bar color.
					Portrait.SetText(string.Format("/{0}", MaxHp_fixed), barColor, string.Format("{0}", CurHp_fixed), barColor);
				}
				else
				{
					// 교전 준비 화면의 경우, (최대치) + (전략 보정) 으로 표시
					var teamTactics = TacticsScene.Instance.formationGrid.teamTacticsInfo;

					int curIncMaxHpRate = GetIncMaxHpRateOfTactics(teamTactics);
					var maxHp = this.monsterInfo.getMaxHp();
					maxHp = maxHp + maxHp * curIncMaxHpRate / 100;

					// 교전 준비 상황인 경우. Portrait 쪽에서 표시된 텍스트에 색을 변경.
					Portrait.SetText(maxHp.ToString(),
						Color.red);
				}

			} break;

		case FormationInfoType.Level:
			{
				Portrait.SetText(string.Format("LV.{0}", monsterInfo.level), Color.yellow);
			} break;

		default:
			{
				Portrait.HideTextAndNumber();
			} break;
		}
	}

	#region edit

	bool _pressed;
	float _pressedTime;
	Vector3 _pressStartPosition;
	EditModeType _editMode;

	public enum EditModeType
	{
		None,
		Position,
	};

	void Update()
	{
		// This polls every frame, so a change of the grid-wide info type reaches every icon
		// without an explicit call.
		if (TacticsScene.Instance.formationGrid.InfoType != _infoType)
		{
			UpdateInfo(TacticsScene.Instance.formationGrid.InfoType);
		}

		if (_pressed == false) return;

		_pressedTime += Time.deltaTime;

		switch (_editMode)
		{
		case EditModeType.None:
			{
				Vector3 pressPosition = UICamera.mainCamera.ScreenToWorldPoint(AspectUtility.mousePosition);
				float distance = (_pressStartPosition - pressPosition).magnitude;
				// The drag threshold is in world units. A press that moves less than this and is
				// then released counts as a tap.
				if (distance > 0.05f)
				{
					BeginPositionEdit();
				}
			} break;

		case EditModeType.Position:
			{
				MovePosition();
			} break;
		}
	}

	readonly Vector3 _iconDrawOffsetWhenTouch = new Vector3(0, 0.05f, 0);
	void MovePosition()
	{
		// localPosition is reset before the world position is set. The offset draws the icon
		// slightly above the touch point so the finger does not hide it.
		this.transform.localPosition = Vector3.zero;
		this.transform.position = UICamera.mainCamera.ScreenToWorldPoint(AspectUtility.mousePosition) + _iconDrawOffsetWhenTouch;
	}

	/// <summary>
	/// The guards run in order: explicit disable, touch blocked, read-only scene, then team 1.
	/// </summary>
	void OnPress(bool isPressed)
	{
		if (disablePress) 
		{
			return;			
		}

		if (!UITouch.IsEnabled(gameObject)) return;

		TacticsSceneParam param = SceneParam.Instance<TacticsSceneParam>();
		if (param.EditMode == TacticsEditModeType.Readonly) return;

		// 원정대, 도우미 팀의 경우 순서 조정은 막는다.
		if (TacticsScene.Instance.formationGrid.TeamShown == 1)
		{
			// Team 1 returns before _pressed is set. Update therefore never starts a drag, and a
			// press only opens tactics editing.
			BeginEditTactics();
			UISoundPack.Instance.PlaySound(UISoundType.HeroSelect);
			return;
		}

		_pressedTime = 0;
		_pressed = isPressed;

		// Both side panels are told about the press so they can hold off auto-closing while this
		// icon is held.
		if (TacticsScene.Instance.personalTacticsLeft != null) {
			TacticsScene.Instance.personalTacticsLeft.OnFormationGridIconPressed(this, _pressed);
		}
		if (TacticsScene.Instance.personalTacticsRight != null) {
			TacticsScene.Instance.personalTacticsRight.OnFormationGridIconPressed(this, _pressed);
		}

		if (isPressed)
		{
			_pressStartPosition = UICamera.mainCamera.ScreenToWorldPoint(AspectUtility.mousePosition);
		}
		else
		{
			if (_editMode == EditModeType.Position)
			{
				EndPositionEdit();
			}
			else
			{
				// A tap on an icon that is already focused goes to monster info, unless some
				// exclusive touch is active. A tap on an unfocused icon starts tactics editing
				// instead.
				if (Focus.activeSelf) {
					if(!UITouch.HasAnyExclusive()) {
						GoToMonsterInfo();
					}
				}
				else {
					BeginEditTactics();
					UISoundPack.Instance.PlaySound(UISoundType.HeroSelect);
				}
			}
		}
	}

	void BeginPositionEdit()
	{
		// When moves are locked, the mode stays None. While the press lasts, Update keeps calling
		// this and it keeps returning.
		if (TacticsScene.Instance.formationGrid.lockTacticsPositionMove) return;

		// This is reset here and set by AttachToCell, so after a drag it tells whether the icon
		// landed on a cell.
		cellChanged = false;
		_editMode = EditModeType.Position;
		PlayPopAnimation();
		TacticsScene.Instance.formationGrid.BeginPositionEdit(this);

		UISoundPack.Instance.PlaySound(UISoundType.FormationIconPick);
	}

	void EndPositionEdit()
	{
		_editMode = EditModeType.None;

		TacticsScene.Instance.formationGrid.EndPositionEdit(this);
		// This is fetched again after the grid handles the drop, so the icon uses the grid's
		// current entry for its id.
		_tactics = TacticsScene.Instance.formationGrid.GetPersonalTactics(monsterInfo._id);
		
		TacticsScene.Instance.formationGrid.UpdateInfo ();
	}

	void GoToMonsterInfo()
	{
		// do nothing. FriamwerkContent shouldn't include TacticsScene component.
	}
	#endregion // edit

	public void BeginEditTactics()
	{
		if (TacticsScene.Instance.formationGrid.BeginEditTactics(this))
		{
			Focus.SetActive(true);
		}
	}

	public void OnEndEditTactics()
	{
		Focus.SetActive(false);
		_editMode = EditModeType.None;
	}

	Vector3 _originalScale;

	public void PlayPopAnimation()
	{
		// The UIPanel added here is destroyed by PlayPutAnimation, so pop and put are expected in
		// pairs.
		gameObject.AddComponent<UIPanel>();
		NGUITools.MarkParentAsChanged(gameObject);
		TweenScale.Begin(gameObject, 0.2f, _originalScale * 1.5f);
	}

	public void PlayPutAnimation()
	{
		// The put animation starts at 1.2x and shrinks back to the original scale.
		transform.localScale = _originalScale * 1.2f;
		TweenScale.Begin(gameObject, 0.2f, _originalScale);
		Destroy(gameObject.GetComponent<UIPanel>());
		NGUITools.MarkParentAsChanged(gameObject);
	}
	
	public void ResetAnimation()
	{
		// A zero-duration tween snaps straight to the original scale.
		TweenScale.Begin(gameObject, 0, _originalScale);
	}

	/// <summary> Attach self to the cell </summary>
	public void AttachToCell(Cell newCell)
	{
		// The old cell's back-reference is cleared first, so a cell never keeps pointing at an
		// icon that has left it.
		if (cell != null)
		{
			cell.Icon = null;
		}

		newCell.Icon = this;
		cell = newCell;
		cellChanged = true;
		transform.position = new Vector3(cell.AnchorPos.x, cell.AnchorPos.y, cell.AnchorPos.z);
	}

	/// <summary> Detach self from the cell </summary>
	public void DetachFromCell()
	{
		if (cell != null)
		{
			cell.Icon = null;
			cell = null;
		}
	}

	/// <summary> Tactics of associated monster if any </summary>
	MonsterTacticsInfo _tactics;
}
