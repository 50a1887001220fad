/*
 * Sets a skill icon's two sprites from the skill table. The header's skillIconBGType picks the
 * background sprite, and its skillIconType picks the foreground sprite. Each icon sprite name is a
 * base name plus the fixed suffix "_01".
 */
using UnityEngine;
using Core;

public class SkillIconWidget : MonoBehaviour
{
	public UISprite bg;
	public UISprite icon;

	public void Set( int skillType )
	{
		// The object is activated before the lookup. An unknown skill returns with the object
		// visible and its previous sprites unchanged.
		gameObject.SetActive( true );

		SkillInfo skillInfo = BalanceManager.getSkillTable().getInfo( skillType );
		if( skillInfo == null ) return;

		// A background type with no case leaves ix empty, and that empty name is assigned to bg.
		string ix = string.Empty;
		switch( (SkillIconBGType)skillInfo.header.skillIconBGType )
		{
		case SkillIconBGType.Common:		ix = "Skill_BG_Common";				break;
		case SkillIconBGType.Holy:			ix = "Skill_BG_Light";				break;
		case SkillIconBGType.Dark:			ix = "Skill_BG_Dark";				break;
		case SkillIconBGType.Fire:			ix = "Skill_BG_Fire";				break;
		case SkillIconBGType.Ice:			ix = "Skill_BG_Ice";				break;
		case SkillIconBGType.Lightning:		ix = "Skill_BG_Lightning";			break;
		case SkillIconBGType.Poison:		ix = "Skill_BG_Poison";				break;
		}
		bg.spriteName = ix;

		string iy = string.Empty;
		// Every icon name ends in this suffix. For example, Blade_DmgArea becomes
		// "Skill_Sword_Zone_01".
		string suffix = "_01";
		switch( (SkillIconType)skillInfo.header.skillIconType )
		{
		// Mace
		case SkillIconType.Blunt_Dmg:		iy = "Skill_Mace_Attack"	+ suffix;		break;
		case SkillIconType.Blunt_DmgAmp:	iy = "Skill_Mace_Extend"	+ suffix;		break;
		case SkillIconType.Blunt_DmgArea:	iy = "Skill_Mace_Zone"		+ suffix;		break;
		// Sword
		case SkillIconType.Blade_Dmg:		iy = "Skill_Sword_Attack"	+ suffix;		break;
		case SkillIconType.Blade_DmgAmp:	iy = "Skill_Sword_Extend"	+ suffix;		break;
		case SkillIconType.Blade_DmgArea:	iy = "Skill_Sword_Zone"		+ suffix;		break;
		// Lance
		case SkillIconType.Spear_Dmg:		iy = "Skill_Lance_Attack"	+ suffix;		break;
		case SkillIconType.Spear_DmgAmp:	iy = "Skill_Lance_Extend"	+ suffix;		break;
		case SkillIconType.Spear_DmgArea:	iy = "Skill_Lance_Zone"		+ suffix;		break;
		// Fist
		case SkillIconType.Hand_Dmg:		iy = "Skill_Hand_Attack"	+ suffix;		break;
		case SkillIconType.Hand_DmgAmp:		iy = "Skill_Hand_Extend"	+ suffix;		break;
		case SkillIconType.Hand_DmgArea:	iy = "Skill_Hand_Zone"		+ suffix;		break;
		// Bow
		case SkillIconType.Bow_Dmg:			iy = "Skill_Bow_Attack"		+ suffix;		break;
		case SkillIconType.Bow_DmgAmp:		iy = "Skill_Bow_Extend"		+ suffix;		break;
		case SkillIconType.Bow_DmgArea:		iy = "Skill_Bow_Zone"		+ suffix;		break;
		// Gun
		case SkillIconType.Gun_Dmg:			iy = "Skill_Bow_Attack"		+ suffix;		break;
		case SkillIconType.Gun_DmgAmp:		iy = "Skill_Bow_Extend"		+ suffix;		break;
		case SkillIconType.Gun_DmgArea:		iy = "Skill_Bow_Zone"		+ suffix;		break;
		// Heal
		case SkillIconType.Heal_Amt:		iy = "Skill_Heal_Attack"	+ suffix;		break;
		case SkillIconType.Heal_AmtAmp:		iy = "Skill_Heal_Extend"	+ suffix;		break;
		case SkillIconType.Heal_AmtArea:	iy = "Skill_Heal_Zone"		+ suffix;		break;
		case SkillIconType.Heal_Bless:		iy = "Skill_Heal_Bless"		+ suffix;		break;
		// Magic
		case SkillIconType.Magic_Dmg:		iy = "Skill_Magic_Attack"	+ suffix;		break;
		case SkillIconType.Magic_DmgAmp:	iy = "Skill_Magic_Extend"	+ suffix;		break;
		case SkillIconType.Magic_DmgArea:	iy = "Skill_Magic_Zone"		+ suffix;		break;
		// Special
		case SkillIconType.Buff_Common:		iy = "Skill_Common_Buff"	+ suffix;		break;
		case SkillIconType.Debuff_Common:	iy = "Skill_Common_Debuff"	+ suffix;		break;
		case SkillIconType.Curse_Common:	iy = "Skill_Common_Curse"	+ suffix;		break;
		case SkillIconType.Anger_Common:	iy = "Skill_Common_Aggro"	+ suffix;		break;
		// Leader Skill
		case SkillIconType.Leader:			iy = "Skill_Leader"			+ suffix;		break;
		// Passive
		case SkillIconType.Passive_Common:		iy = "Skill_Common_Passive"			+ suffix;		break;
		case SkillIconType.Passive_BattleUp:	iy = "Skill_Common_AttackUP"		+ suffix;		break;
		case SkillIconType.Passive_PhyDefUp:	iy = "Skill_Common_AttDefenceUP"	+ suffix;		break;
		case SkillIconType.Passive_MagResUp:	iy = "Skill_Common_MagDefenceUP"	+ suffix;		break;
		case SkillIconType.Passive_StaminaUp:	iy = "Skill_Common_StaminaUP"		+ suffix;		break;
		// Wakeup
		case SkillIconType.NewType:			iy = "Skill_Wakeup"			+ suffix;		break;
		}
		// An icon type with no case leaves iy empty, and the icon gets an empty sprite name.
		icon.spriteName = iy;
	}

}
