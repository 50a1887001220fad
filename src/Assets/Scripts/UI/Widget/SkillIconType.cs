// 스킬 아이콘 (SkillHeaderInfo.skillIconType)
public enum SkillIconType
{
	// Mace
	Blunt_Dmg,
	Blunt_DmgAmp,
	Blunt_DmgArea,
	// Sword
	Blade_Dmg,
	Blade_DmgAmp,
	Blade_DmgArea,
	// Lance
	Spear_Dmg,
	Spear_DmgAmp,
	Spear_DmgArea,
	// Fist
	Hand_Dmg,
	Hand_DmgAmp,
	Hand_DmgArea,
	// Bow
	Bow_Dmg,
	Bow_DmgAmp,
	Bow_DmgArea,
	// Gun
	Gun_Dmg,
	Gun_DmgAmp,
	Gun_DmgArea,
	// Heal
	Heal_Amt,
	Heal_AmtAmp,
	Heal_AmtArea,
	Heal_Bless,
	// Magic
	Magic_Dmg,
	Magic_DmgAmp,
	Magic_DmgArea,
	// Special
	Buff_Common,
	Debuff_Common,
	Curse_Common,
	Anger_Common,
	// Leader Skill
	Leader,
	// Passive
	Passive_Common,
	Passive_BattleUp,
	Passive_PhyDefUp,
	Passive_MagResUp,
	Passive_StaminaUp,
	// Wakeup
	NewType,
}
