/*
 * Fills a monster detail panel from one MonsterInfo. It sets the name, level, role, battle power,
 * experience, grade, attribute, incompatibility and race tactics texts, then writes a set of stat
 * labels found by name under statRoot. Most outlets are skipped when unassigned, but labelRating,
 * statGraph and statRoot are used without checks. Each stat label is compared with the same
 * monster's Naked ability distribution, so any bonus shows in parentheses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core;

public class MonsterDetailInfoWidget : MonoBehaviour {
	public UILabel labelName;
	public GameObject rating;
	public MonsterStatGraph statGraph;
	public UILabel labelRole;
	public UILabel labellevel;
	public UISlider sliderExp;
	public UILabel labelExp;
	public UILabel labelRating;
	public MonsterAttrTypeInfoWidget AttrInfoWidget;
	public UILabel labelRaceBonus;
	public GameObject statRoot;
	public IncompatibleRelationInfoWidget incompatibleRelationWidget;
	public UILabel labelRemovelLV;
	
	MonsterInfo _monsterInfo;
	
	/// <summary>
	/// Keeps the given info in _monsterInfo, then updates every assigned outlet in one pass.
	/// Calling it again simply overwrites all texts, colours and active states.
	/// </summary>
	public void Refresh(MonsterInfo info){
		_monsterInfo = info;
		
		if (labelName != null){
			//그레이드 표시 변경
			labelName.text = MonsterDescTool.BuildNameWithStrengthenLevel (_monsterInfo);
		}
		
		if (labellevel != null) {
			labellevel.text = string.Format ("LV.{0}/{1}", _monsterInfo.level, _monsterInfo.maxLevel);
		}

		if (labelRole != null) {
			labelRole.text = MonsterDescTool.getLocallizeRoleType(_monsterInfo );
		}

		labelRating.text = _monsterInfo.getBattlePower().ToString();

		if (labelExp != null && sliderExp != null) {
			MonsterDescTool.SetExp(_monsterInfo, labelExp, sliderExp);
		}
		
		statGraph.Load (_monsterInfo);
		
		if (rating != null) {
			MonsterDescTool.SetGrade(_monsterInfo.grade, rating);
		}

		if (AttrInfoWidget != null) {
			AttrInfoWidget.Set(_monsterInfo.raceType, _monsterInfo.roleType);
		}
		
		if(incompatibleRelationWidget != null)
		{
			incompatibleRelationWidget.Set(_monsterInfo);
		}

		if (labelRaceBonus != null) {
			
			// The race tactics text joins two localized strings whose keys end in the race's step
			// numbers. For example, aggression step 2 reads key "MonsterTacticsAggressionStep_2".
			MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(_monsterInfo.raceType);
			string raceBonusDesc = "性格：" + Localizer.LT(string.Format("MonsterTacticsAggressionStep_{0}", raceInfo.aggressionStep)) 
								+ "\n攻击优先级：" + Localizer.LT(string.Format("MonsterTacticsAtkPriorityStep_{0}", raceInfo.attackPriorityStep));
			
			labelRaceBonus.text = raceBonusDesc;
		}
		
		// Baseline used below: each stat's bonus is the current value minus the value in this
		// Naked result.
		MonsterInfo naked = _monsterInfo.distributeAbilities(MonsterInfoApplyAndCalcType.Naked);

		if (labelRemovelLV != null) {
			// The remodel label is hidden in the monster collection scene and only filled in other
			// scenes.
			if (SceneLoader.Instance.CurrentSceneType == SceneType.MonsterCollection) {
				labelRemovelLV.gameObject.SetActive(false);
			} else {
				labelRemovelLV.text = String.Format(Localizer.LT("code.monsterdetailinfowidget.cs.1"), _monsterInfo.remodelLevel);
			}
		}

		//스탯 출력
		UILabel[] labelStat = statRoot.GetComponentsInChildren<UILabel>(true); 
		// The true argument makes inactive child labels count too, so stats on hidden rows are
		// still written.
		foreach(UILabel label in labelStat) {
			if (!label.name.StartsWith("Info_")) {
				continue;
			}

			// Strips the prefix and lowercases the rest to form the property key; for example
			// "Info_MaxHp" becomes "maxhp".
			string key = label.name;

			int index = key.IndexOf("Info_");
			key = key.Remove(index, "Info_".Length);
			key = key.ToLower();

			object value = MonsterDescTool.GetProperty(_monsterInfo, key);
			// Labels whose key yields no property are left untouched.
			if (value == null) {
				continue;
			}

			// The value is parsed from its text, so properties read this way must print as whole
			// numbers.
			int snakedValue = Convert.ToInt32(value.ToString());
			int unAppliedValue = snakedValue;

			// Battle power skips the Naked lookup, so its bonus is 0 and it always shows the plain
			// value.
			if (!key.Equals ("battlepower")) {
				object nakedObject = MonsterDescTool.GetProperty(naked, key);
				if (nakedObject != null) {
					unAppliedValue = Convert.ToInt32(nakedObject.ToString());
				}
			}

			// For example, current 120 and naked 100 show "120 (+20)". A difference of zero or
			// less shows only the value.
			int buffValue = snakedValue - unAppliedValue;
			if (buffValue > 0) {
				label.text = string.Format("{0} (+{1})", snakedValue, buffValue);
			} else {
				label.text = value.ToString();
			}

			// Both HP keys are coloured by maximum HP and battle power by its own scale. Every
			// other stat is coloured against that stat's maximum ability, keeping the label's
			// current colour as fallback.
			switch (key) {
				case "curhp":
				case "maxhp": {
					label.color = ColorPack.Instance.GetHpColor(_monsterInfo.getMaxHp());
					break;
				}
				case "battlepower": {
					label.color = ColorPack.Instance.GetBattlePowerColor(_monsterInfo.getBattlePower());
					break;
				}
				default: {
					label.color = UIUtil.GetGradeColor(value, MonsterDescTool.getMaxAbility(_monsterInfo, key), label.color);
					break;
				}
			}
		}
	}
}
