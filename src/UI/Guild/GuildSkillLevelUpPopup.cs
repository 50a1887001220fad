/*
 * Shows the popup with the skill's localized name and its level as "LV.n"; Close hides it again.
 */
using UnityEngine;

public class GuildSkillLevelUpPopup : MonoBehaviour
{
	public UILabel labelName;

	public UILabel labelLevel;

	public void Show(GuildSkillSchema skill)
	{
		base.gameObject.SetActive(true);
		this.labelName.text = string.Format(Localizer.LT("code.guildskillleveluppopup.cs.1"), GuildDescTool.buildSkillName((Core.GuildSkillType)skill.skillType));
		this.labelLevel.text = string.Format("LV.{0}", skill.level);
	}

	private void Close()
	{
		base.gameObject.SetActive(false);
	}
}
