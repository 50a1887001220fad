/*
 * Fills a skill description panel. The one-level Select shows a skill's static stats and its
 * dynamic stats at one level. The two-level Select adds the next level's dynamic stats and the
 * arrow between them. Unselect hides every label and shows the optional NotSelected object. The
 * scroll position resets only when the shown skill type changes or on Unselect, so refreshing the
 * same skill keeps where the user had scrolled.
 */
using UnityEngine;
using Core;

public class SkillDescWidget : MonoBehaviour
{
	public UILabel LabelStaticStat;
	public UILabel LabelCurLevelDynamicStat;
	public UILabel LabelNextLevelDynamicStat;
	public GameObject Arrow;
	public GameObject NotSelected;
	
	/// <summary>
	/// Skill type currently shown; -1 means nothing is selected. Unselect restores -1 so that the
	/// next Select of any type resets the scroll.
	/// </summary>
	int _skillType = -1;
	
	void ResetDragAmount()
	{
		// Acts only when a UIDraggablePanel sits on this same object; otherwise nothing is reset.
		if (GetComponent<UIDraggablePanel>())
		{
			GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0; 
		}
	}
	
	public void Select(MonsterInfo monsterInfo, int skillType, int level)
	{
		if (_skillType != skillType)
		{
			ResetDragAmount();
			_skillType = skillType;
		}
		
		LabelStaticStat.gameObject.SetActive(true);
		LabelCurLevelDynamicStat.gameObject.SetActive(true);
		LabelNextLevelDynamicStat.gameObject.SetActive(false);
		
		Arrow.SetActive(false);
		
		if (NotSelected != null)
		{
			NotSelected.SetActive(false);
		}
				
		LabelStaticStat.text = SkillDescTool.buildStaticStats(skillType, monsterInfo, level);
		LabelCurLevelDynamicStat.text = SkillDescTool.buildDyanmicStats(skillType, monsterInfo, level, true);
	}
	
	public void Select(MonsterInfo monsterInfo, int skillType, int curLevel, int nextLevel)
	{
		if (_skillType != skillType)
		{
			ResetDragAmount();
			_skillType = skillType;
		}
		
		LabelStaticStat.gameObject.SetActive(true);
		LabelCurLevelDynamicStat.gameObject.SetActive(true);
		LabelNextLevelDynamicStat.gameObject.SetActive(true);
		
		Arrow.SetActive(true);
		
		if (NotSelected != null)
		{
			NotSelected.SetActive(false);
		}
				
		LabelStaticStat.text = SkillDescTool.buildStaticStats(skillType, monsterInfo, curLevel);
		LabelCurLevelDynamicStat.text = SkillDescTool.buildDyanmicStats(skillType, monsterInfo, curLevel, true);
		LabelNextLevelDynamicStat.text = SkillDescTool.buildDyanmicStats(skillType, monsterInfo, nextLevel, true);
	}
	
	public void Unselect()
	{
		_skillType = -1;
		
		ResetDragAmount();
		
		LabelStaticStat.gameObject.SetActive(false);
		LabelCurLevelDynamicStat.gameObject.SetActive(false);
		LabelNextLevelDynamicStat.gameObject.SetActive(false);
		
		Arrow.SetActive(false);
		
		if (NotSelected != null)
		{
			NotSelected.SetActive(true);
		}
	}
}
