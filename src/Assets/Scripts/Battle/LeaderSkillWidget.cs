/*
 * Shows a battle team's leader skill in one label: Set stores the team and redraws at once, and a
 * loop started in Start redraws every 2 seconds. Each redraw shows the skill's level and name or
 * its short stats, and shows a localized fallback text when there is no team, no leader or no
 * skill info.
 */
using Core;
using System.Collections;
using UnityEngine;

public class LeaderSkillWidget : MonoBehaviour {

    public UILabel LabelSkillDesc;

    BattleTeam team;

    bool showname = false;

    void Start() {
        StartCoroutine(Toggle());
    }

    IEnumerator Toggle() {
        while (true) {
            Invalidate();
            yield return new WaitForSeconds(2.0f);
        }
    }

    /// <summary>
    /// Both refs start at 0 and are filled by getLeaderSkillInfo; showname picks the name format
    /// over the short stats.
    /// </summary>
    void Invalidate() {
        int skillType = 0;
        int skillLevel = 0;
        Combatant leader = team != null ? team.getLeader() : null;

        if (team != null && leader != null && team.getLeaderSkillInfo(ref skillType, ref skillLevel)) {
            if (showname) {
                LabelSkillDesc.text = string.Format("LV.{0} {1}", skillLevel, SkillDescTool.buildName(skillType));
            }
            else {
                LabelSkillDesc.text = SkillDescTool.buildShortStats(skillType, leader.monsterInfo, skillLevel);
            }
        }
        else {
            LabelSkillDesc.text = Localizer.LT("code.leaderskillwidget.cs.2");
        }
    }

    public void Set(BattleTeam team) {
        this.team = team;
        Invalidate();
    }

}
