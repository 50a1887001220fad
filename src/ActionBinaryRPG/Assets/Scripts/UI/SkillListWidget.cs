/*
 * Fills the side list of skill choices for the training center's main monster. It lists either
 * every skill the monster does not own and may learn, each at level 1, or the single next level of
 * one owned skill. Both methods clear the list and, once a monster is found, call RefreshPage,
 * which builds entries through CreatePageItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Core;

public class SkillListWidget : PageControl
{
	List<SkillSlotInfo> _skillList = new List<SkillSlotInfo>();
	
	Core.MonsterInfo GetSelectedMonsterInfo()
	{
		TrainingCenterSceneParams ssp = SceneParam.Find<TrainingCenterSceneParams>();
		
		if (ssp == null) return null;
		
		return ssp.GetSelectedMonster(SelectTrainingMonsterType.MainMonster);
	}
	
	// 새로 학습 가능한 스킬을 리스트에 담음.
	public bool ShowLearnableSkills()
	{
		_skillList.Clear();
		
		MonsterInfo myMonsterInfo = GetSelectedMonsterInfo();
		
		if (myMonsterInfo == null) return false;
		
		// 게임에 등장하는 모든 스킬 테이블을 순회하면서, 지금 스킬을 배울 수 있는지 검사하고 새로 배울 수 있는 스킬만 V 목록에 담음.
		foreach (SkillInfo si in BalanceManager.getSkillTable().skillMap.Values)
		{	
			if (myMonsterInfo.hasSkill(si.type)) continue;
			
			// Only skills the monster lacks and that canLearnSkill accepts for its race and role
			// are added, each at level 1.
			if (BalanceManager.getSkillTable().canLearnSkill(myMonsterInfo.raceType, myMonsterInfo.roleType, -1, si.type, -1))
			{
				_skillList.Add(new SkillSlotInfo() { skillType = si.type, level = 1 });
			}
		}
		
		RefreshPage(_skillList.Count, 5, true);
		
		// True only when at least one skill was added; the caller uses false to show the no-action
		// button.
		if (_skillList.Count <= 0) return false;
		else
		{
			RepositionLists();
			
			return true;
		}
	}
	
	public void ShowNextSkill(int skillType, int skillLevel)
	{
		_skillList.Clear();
		
		MonsterInfo myMonsterInfo = GetSelectedMonsterInfo();
		
		if (myMonsterInfo == null) return;

		SkillInfo skillInfo = BalanceManager.getSkillTable().getInfo(skillType);
		
		if ((skillInfo.header.skillMarkType & 131072) != 0)
		{
			// 패시브 스킬은 업그레이드가 불가능함.
			// NOP.
		}
		else
		{	
			// For example, level 3 with maxLevel 5 lists level 4. Level 5 lists nothing, as does
			// any skill with the 131072 bit.
			if (skillInfo.header.maxLevel <= skillLevel)
			{
				// 이미 최대 레벨.
				// NOP.
			}
			else
			{
				// 다음 레벨의 스킬을 표시.
				_skillList.Add(new SkillSlotInfo() { skillType = skillType, level = skillLevel + 1 });
			}
		}
		
		RefreshPage(_skillList.Count, 5, true);
	}
	
    protected override GameObject CreatePageItem(int listIndex, int itemIndex)
	{		
		MonsterInfo myMonsterInfo = GetSelectedMonsterInfo();
		
		if (myMonsterInfo == null) return null;
			
		SkillInfo skillInfo = BalanceManager.getSkillTable().getInfo(_skillList[itemIndex].skillType);
		
		SkillSlotInfo ssi = _skillList[itemIndex];
			
		GameObject clone = GlobalPrefabPool.Instance.Get("SkillItemWidget");
		
		clone.name = string.Format("[{0}] {1}", itemIndex, ssi.skillType);
		
		// Shown locked when the monster's grade is below the skill's reqGrade.
		clone.GetComponent<SkillItemWidget>().Set(ssi.skillType, ssi.level, (myMonsterInfo.grade < skillInfo.header.reqGrade), false);
		
		if (ssi.level > 1)
		{
			clone.SetActive(true);
		}
		else
		{
			clone.SetActive(true);
		}
		
		return clone;
	}
}
