/*
 * Shows the team skill level-up popup with the skill's name and level, and plays the upgrade
 * sound.
 */
using UnityEngine;

public class TeamSkillLevelUpPopup : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelLevel;

    public void Show(TeamSkillSchema skill)
    {
        gameObject.SetActive(true);

        labelName.text = string.Format(Localizer.LT("code.teamskillleveluppopup.cs.1"), TeamDescTool.BuildSkillName((Core.TeamSkillType)skill.skillType));
        labelLevel.text = string.Format("LEVEL.{0}", skill.level);
        UISoundPack.Instance.PlaySound(UISoundType.TeamUpgrade);
        // Music drops to 0.1 of its volume for the length of the upgrade sound.
        SoundPlayer.Instance.SetMusicVolumeRate(0.1f, UISoundPack.Instance.GetLength(UISoundType.TeamUpgrade));
    }


    private void Close()
    {
        gameObject.SetActive(false);
    }
}
