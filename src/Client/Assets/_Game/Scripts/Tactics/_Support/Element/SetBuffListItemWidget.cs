/*
 * Draws one row of the set-buff list. Set shows the buff's name and description; for condition
 * buffs it fills one disabled-press FormationGridIcon per condition with a generated sample
 * monster, greyed out when no team member meets that condition. Other buffs instead get a
 * condition text ending in a count. The row's State sets its colors, edge and checkbox. OnClick
 * stores the buff id on the team tactics only when the row is Selectable.
 */
using UnityEngine;
using System.Collections.Generic;

using Core;

public class SetBuffListItemWidget : MonoBehaviour
{
	public UILabel LabelName;
	public UILabel LabelDesc;
	public UILabel LabelCondition;
	public List<FormationGridIcon> icons;
	public GameObject Edge_Selectable;
	public Color NameColorAvailable;
	public Color NameColorDisable;
	public Color DescColorAvailable;
	public Color DescColorDisable;

	private State _state;
	private MonsterSetBuffInfo _setBuff;

	public void Set(MonsterSetBuffInfo setBuff, MonsterTeamInfo teamInfo, State state)
	{
		_setBuff = setBuff;
		_state = state;
		LabelName.text = SetBuffDescTool.BuildName(setBuff);
		LabelDesc.text = SetBuffDescTool.BuildDesc(setBuff, false);
		
		MonsterGenerator mg = new MonsterGenerator(0);
		
		icons.ForEach(p => p.gameObject.SetActive(false));
		
		// 5강은 조건에 따라 몬스터 초상화 보여주기
		if (setBuff.reqType == MonsterSetBuffInfo.ReqType_Condition)
		{
			LabelCondition.gameObject.SetActive(false);
			for (int i = 0; i < setBuff.conditions.Count; i++)
			{
				MonsterSetBuffCondition cond = setBuff.conditions[i];
				// Indexes icons by condition, so the icons list must hold at least as many entries
				// as the buff has conditions.
				FormationGridIcon icon = icons[i];

				bool satisfied = teamInfo.monsters.Exists(monster => { return cond.Check(monster); } );

				icon.gameObject.SetActive(true);
				int rtype = (int)cond.raceType;
				int gtype = - 1;
				// A role condition of RoleType_All becomes -1 for the generator, as does the
				// grade. The sample monster only supplies a portrait for the condition.
				int rotype = (int)(cond.roleType == MonsterSetBuffCondition.RoleType_All ? -1 : cond.roleType);
				var sampleMonster = mg.generateMonster(rtype, gtype, rotype, -1, -1);
				
				// Init reads TacticsScene's formation grid, so this row works only while that
				// scene is live. The greying and disablePress are set after Init, because Init
				// resets Disabled.
				icon.Init(sampleMonster);
				icon.Disabled.SetActive(!satisfied);	// 회색으로 처리하기
				icon.disablePress = true;

			}
		}
		// 나머지는 조건 보여주기
		else
		{
			LabelCondition.gameObject.SetActive(true);
			List<MonsterInfo> items = new List<MonsterInfo>();
			setBuff.canApplay(teamInfo.monsters, ref items);
			// items receives the team members that count toward the buff. For example, 2 matching
			// members with reqCount 3 gives "2/3". A reqCount of zero or less shows localized text
			// instead.
			string num = setBuff.reqCount <= 0 ? Localizer.LT("code.setbufflistitemwidget.cs.1") : string.Format("{0}/{1}", items.Count, setBuff.reqCount);
			
			// 속성에 관한 특화?
			if (setBuff.reqType == MonsterSetBuffInfo.ReqType_MagicAttr)
			{
				string attr = MonsterDescTool.BuildMagicAttrName(setBuff.attribute);
				LabelCondition.text = string.Format(Localizer.LT("code.setbufflistitemwidget.cs.2"), attr) + " " + num;
			}
			// 야생에 관한 특화?
			else if (setBuff.reqType == MonsterSetBuffInfo.ReqType_WildMob)
			{
				string wild = setBuff.wildMob ? Localizer.LT("code.setbufflistitemwidget.cs.3") : Localizer.LT("code.setbufflistitemwidget.cs.4");
				LabelCondition.text = wild + " " + num;
			}
			else if (setBuff.reqType == MonsterSetBuffInfo.ReqType_Race)
			{
				string race = MonsterDescTool.BuildRaceName(setBuff.groupType, true);
				LabelCondition.text = string.Format(Localizer.LT("code.setbufflistitemwidget.cs.5"), race) + " " + num;
			}
		}
		
		UICheckbox checkBox = GetComponent<UICheckbox>();
		// Checked when this buff is the team's current set buff. The false argument is passed
		// through to UICheckbox.Set.
		checkBox.Set(TacticsScene.Instance.formationGrid.teamTacticsInfo.setBuffId == _setBuff.id, false);

		bool selectable = state == State.Selectable;
		bool available = state == State.Available || state == State.Selectable;
		Edge_Selectable.SetActive(state == State.Selectable);
		// Only Selectable rows show the edge and take checkbox input. Available rows still use the
		// available colors, while Disable rows use the disabled colors.
		checkBox.enabled = state == State.Selectable;
		LabelName.color = available ? NameColorAvailable : NameColorDisable;
		LabelDesc.color = available ? DescColorAvailable : DescColorDisable;
	}

	void SelectEdge(UnityEngine.GameObject obj)
	{
		// Shows the edge only when the object passed in is this row's own edge, so other rows hide
		// theirs.
		Edge_Selectable.SetActive(this.Edge_Selectable == obj);
	}

	void OnClick()
	{
		if (_state != State.Selectable)
			return;
		
		TacticsScene.Instance.formationGrid.IsDirty = true;
		// Writes the choice straight into the shared team tactics before asking the grid to redraw
		// the set-buff display.
		TacticsScene.Instance.formationGrid.teamTacticsInfo.setBuffId = _setBuff.id;
		TacticsScene.Instance.formationGrid.InvalidateSetBuff();
	}

	public enum State
	{
		Selectable = 0,	// 파란색
		Available,	// 흰색
		Disable,	// 비어 있는 슬롯
	};
}
