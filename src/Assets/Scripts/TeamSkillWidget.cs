/*
 * Displays one team skill item: its name, its level or max-level marker, the matching logo, and a
 * level-up effect. Set binds the schema and parent list, and Invalidate redraws everything from
 * the schema. OnUpgradeDone plays the start and level-up effects.
 */
using UnityEngine;
using Core;

public class TeamSkillWidget : MonoBehaviour
{
	public enum LogoType
	{
		Managing = 0,
		Storage = 1,

		CraftWeapon = 2,
		CraftArmor = 3,
		CraftAcc = 4,

		Max = 5,
	}

	/// <summary>
	/// Holds one logo per LogoType value; Invalidate activates only the one for the current skill.
	/// </summary>
	public GameObject[] logo = new GameObject[(int)LogoType.Max];

	public UILabel labelName;
	public UILabel labelLevel;

	public GameObject startEffect;
	public GameObject maxLevel;

	public GameObject lvUpEffect;
	public UILabel lvUpLabel;
	
	private TeamSkillListWidget _parent = null;

	public TeamSkillSchema Skill
	{ 
		get; 
		private set; 
	}
	
	private void OnEnable()
	{
		// Redraws only once Set has given it a skill.
		if (Skill != null)
		{
			Invalidate();
		}
	}

	public void OnUpgradeDone()
	{
		startEffect.SetActive(true);
		startEffect.GetComponent<ParticleReset>().Reset();
		startEffect.GetComponent<TweenReset>().Reset();

		lvUpEffect.SetActive(true);
		lvUpLabel.text = string.Format("[{0}]LV +1[-]", ColorPack.GoodResultColorHex);
	}

	public void Set(TeamSkillSchema skill, TeamSkillListWidget parent)
	{
		_parent = parent;


		Skill = skill;

		Invalidate();
	}

	public void Invalidate()
	{
		labelName.text = TeamDescTool.BuildSkillName((TeamSkillType)Skill.skillType);
		labelLevel.text = Skill.level.ToString();
		LogoType newType = ConvertToLogoType((TeamSkillType)Skill.skillType);
		for (int n = 0; n < logo.Length; n++)
		{
			logo[n].SetActive(n == (int)newType);
		}
		maxLevel.SetActive(false);
		StopAllCoroutines();

		TeamSkillInfo teamSkillInfo = BalanceManager.getTeamParameter().findTeamSkill(Skill.skillType);
		// At max level the marker replaces the number; a missing balance entry counts as below
		// max.
		if (teamSkillInfo != null && teamSkillInfo.maxLevel == Skill.level)
		{
			maxLevel.SetActive(true);
			labelLevel.gameObject.SetActive(false);
		}
		else
		{
			labelLevel.gameObject.SetActive(true);
		}

		if (lvUpEffect != null)
		{
			lvUpEffect.SetActive(false);
		}
	}

	private static LogoType ConvertToLogoType(TeamSkillType type)
	{
		switch (type)
		{
		case TeamSkillType.Managing:
			return LogoType.Managing;
		case TeamSkillType.Storage:
			return LogoType.Storage;
		case TeamSkillType.CraftWeapon:
			return LogoType.CraftWeapon;
		case TeamSkillType.CraftArmor:
			return LogoType.CraftArmor;
		case TeamSkillType.CraftAcc:
			return LogoType.CraftAcc;
		}

		// Any other skill type falls back to the CraftWeapon logo.
		return LogoType.CraftWeapon;
	}
}
