/*
 * Shows the leader skill of whichever team the formation grid displays, and a coroutine started in
 * Start redraws the label every two seconds. Invalidate picks the leader: the player team's when
 * TeamShown is 0, otherwise the enemy team's if one exists. It then redraws at once. InvalidateUI
 * reads only the cached monster and looks up its leader skill again on each redraw.
 */
using UnityEngine;
using System.Collections;
using Core;

public class TacticsLeaderSkillInfoWidget : MonoBehaviour
{
    public UILabel LabelSkillName;

    MonsterInfo _monsterInfo;
    SkillSlotInfo _skill;

    /// <summary>
    /// Picks the level-and-name label over the short-stats label; false by default, which gives
    /// short stats.
    /// </summary>
    bool showname;
    
	// Use this for initialization
	void Start () 
    {
        StartCoroutine(Toggle());
	}

    IEnumerator Toggle()
    {
        while(true)
        {
            InvalidateUI();
            yield return new WaitForSeconds(2);
        }
    }
	
    void InvalidateUI()
    {
        // No leader was found; the message depends only on which team is shown.
        if(_monsterInfo == null)
        {
            if(TacticsScene.Instance.formationGrid.TeamShown == 0)
            {
                LabelSkillName.text = Localizer.LT("code.tacticsleaderskillinfowidget.cs.1");//No player team skill slot
            }
            else
            {
                LabelSkillName.text = Localizer.LT("code.tacticsleaderskillinfowidget.cs.3");//No enemy skill slot
            }
        }
        else
        {
            _skill = _monsterInfo.findLeaderSkill();
            string label;
            if(_skill != null) 
            {
                if(showname)
                {
                    // The [00ff8a]...[-] markup is NGUI colour encoding that tints the enclosed
                    // text green.
                    label = string.Format("[00ff8a]Lv.{0} {1}[-]", _skill.level, SkillDescTool.buildName(_skill.skillType));
                }
                else
                {
                    label = string.Format("[00ff8a]{0}[-]", SkillDescTool.buildShortStats(_skill.skillType, _monsterInfo, _skill.level));
                }
            }
            else
            {
                label = Localizer.LT("code.tacticsleaderskillinfowidget.cs.2");//No skill
            }
            LabelSkillName.text = label;
        }
    }

    public void Invalidate()
    {
        _monsterInfo = null;
        if(TacticsScene.Instance.formationGrid.TeamShown == 0)
        {
            _monsterInfo = TacticsScene.Instance.formationGrid.teamTacticsInfo.findLeader(TacticsScene.Instance.formationGrid.teamInfo);
        }
        else
        {
            var enemy = TacticsScene.Instance.formationGrid.EnemyTeam;
            if(enemy != null)
            {
                _monsterInfo = enemy.tactics.findLeader(enemy);
            }
        }       
        _skill = null;
        InvalidateUI();
    }
}
