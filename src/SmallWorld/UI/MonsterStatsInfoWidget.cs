/*
 * Writes a monster's max HP, defense, agility, perception, intelligence and power into labels and
 * tints each label. HP takes its color from ColorPack by its value. The other five are colored by
 * comparing the value with the maximum that MonsterDescTool reports for that stat.
 */
using Core;

using UnityEngine;
using System.Xml.Serialization;

public class MonsterStatsInfoWidget : MonoBehaviour {
	public UILabel Info_MaxHP;
	public UILabel Info_Defense;
	public UILabel Info_Agility;
	public UILabel Info_Perception;
	public UILabel Info_Intelligence;
	public UILabel Info_Power;
	
	internal void Set(MonsterInfo monsterInfo) {
		Info_MaxHP.text = monsterInfo.getMaxHp().ToString();
		Info_Defense.text = monsterInfo.getAbility(MonsterAbilityType.Defense).ToString();
		Info_Agility.text = monsterInfo.getAbility(MonsterAbilityType.Agility).ToString();
		Info_Perception.text = monsterInfo.getAbility(MonsterAbilityType.Perception).ToString();
		Info_Intelligence.text = monsterInfo.getAbility(MonsterAbilityType.Intelligence).ToString();
		Info_Power.text = monsterInfo.getPower().ToString();

		Info_MaxHP.color = ColorPack.Instance.GetHpColor(monsterInfo.getMaxHp());
		// Maximums are looked up by name string: the enum name for the four abilities, and the
		// literal power for power.
		TextColoring(Info_Defense, monsterInfo.getAbility(MonsterAbilityType.Defense), MonsterDescTool.getMaxAbility(monsterInfo, MonsterAbilityType.Defense.ToString()));
		TextColoring(Info_Agility, monsterInfo.getAbility(MonsterAbilityType.Agility), MonsterDescTool.getMaxAbility(monsterInfo, MonsterAbilityType.Agility.ToString()));
		TextColoring(Info_Perception, monsterInfo.getAbility(MonsterAbilityType.Perception), MonsterDescTool.getMaxAbility(monsterInfo, MonsterAbilityType.Perception.ToString()));
		TextColoring(Info_Intelligence, monsterInfo.getAbility(MonsterAbilityType.Intelligence), MonsterDescTool.getMaxAbility(monsterInfo, MonsterAbilityType.Intelligence.ToString()));
		TextColoring(Info_Power, monsterInfo.getPower(), MonsterDescTool.getMaxAbility(monsterInfo, "power"));
	}

	/// <summary>
	/// Values arrive boxed as object, and the label's current color is passed to GetGradeColor
	/// along with them.
	/// </summary>
	private void TextColoring(UILabel Label, object value, object maxValue) {
		Label.color = UIUtil.GetGradeColor(value, maxValue, Label.color);
	}
}
