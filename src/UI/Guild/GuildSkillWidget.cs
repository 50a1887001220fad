/*
 * Draws one guild skill in the list: its name, its level or a max-level marker, and a logo picked
 * from the skill type. It also holds a level-up effect that GuildSkillListWidget triggers after an
 * upgrade. Set stores the skill and draws it, Invalidate redraws from the stored skill, and
 * OnUpgradeDone plays the effect on top.
 */
using Core;
using UnityEngine;

public class GuildSkillWidget : MonoBehaviour
{
	/// <summary>
	/// Values index the logo array; Max equals its length of four.
	/// </summary>
	public enum LogoType
	{
		CastleWall,
		GoldBox,
		Catapult,
		Barricade,
		Max
	}

	public GameObject[] logo = new GameObject[4];

	public UILabel labelName;

	public UILabel labelLevel;

	public GameObject startEffect;

	public GameObject maxLevel;

	public GameObject lvUpEffect;

	public UILabel lvUpLabel;

	private GuildSkillListWidget _parent;

	public GuildSkillSchema Skill
	{
		get;
		private set;
	}

	private void OnEnable()
	{
		// Redraws on re-enable only once a skill has been set, since Invalidate reads Skill.
		if (this.Skill != null)
		{
			this.Invalidate();
		}
	}

	public void OnUpgradeDone()
	{
		this.startEffect.SetActive(true);
		this.startEffect.GetComponent<ParticleReset>().Reset();
		this.startEffect.GetComponent<TweenReset>().Reset();
		this.lvUpEffect.SetActive(true);
		// NGUI color markup: the hex in brackets colors the text and [-] ends the color.
		this.lvUpLabel.text = string.Format("[{0}]LV +1[-]", ColorPack.GoodResultColorHex);
	}

	public void Set(GuildSkillSchema skill, GuildSkillListWidget parent)
	{
		this._parent = parent;
		this.Skill = skill;
		this.Invalidate();
	}

	public void Invalidate()
	{
		this.labelName.text = GuildDescTool.buildSkillName((GuildSkillType)this.Skill.skillType);
		this.labelLevel.text = this.Skill.level.ToString();
		GuildSkillWidget.LogoType logoType = this.ConvertToLogoType((GuildSkillType)this.Skill.skillType);
		for (int i = 0; i < this.logo.Length; i++)
		{
			// Only the logo whose index matches the mapped type stays active.
			this.logo[i].SetActive(i == (int)logoType);
		}
		this.maxLevel.SetActive(false);
		base.StopAllCoroutines();
		GuildSkillInfo guildSkillInfo = BalanceManager.getTeamParameter().findGuildSkill(this.Skill.skillType);
		// The max marker replaces the level number when the level equals the balance maximum; with
		// no skill info, the number stays.
		if (guildSkillInfo != null && guildSkillInfo.maxLevel == this.Skill.level)
		{
			this.maxLevel.SetActive(true);
			this.labelLevel.gameObject.SetActive(false);
		}
		else
		{
			this.labelLevel.gameObject.SetActive(true);
		}
		if (this.lvUpEffect != null)
		{
			this.lvUpEffect.SetActive(false);
		}
	}

	private GuildSkillWidget.LogoType ConvertToLogoType(GuildSkillType type)
	{
		switch (type)
		{
		case GuildSkillType.CastleWall:
			return GuildSkillWidget.LogoType.CastleWall;
		case GuildSkillType.GoldBox:
			return GuildSkillWidget.LogoType.GoldBox;
		case GuildSkillType.Catapult:
			return GuildSkillWidget.LogoType.Catapult;
		case GuildSkillType.Barricade:
			return GuildSkillWidget.LogoType.Barricade;
		default:
			// Skill types without a logo of their own fall back to the castle wall logo.
			return GuildSkillWidget.LogoType.CastleWall;
		}
	}
}
