/*
 * Holds the craft shown by one list entry and reports whether the team's skill level is below the
 * level that craft requires.
 */
using UnityEngine;
using Core;

public class CraftItemWidget : MonoBehaviour  
{
	public GameObject locked;
	public CraftInfo craftInfo
	{
		get;
		private set;
	}

	public void Set(CraftInfo val)
	{
		craftInfo = val;
	}

	public bool IsLocked
	{
		get
		{			
			TeamSkillSchema skill = Session.Instance.teamInfo.findSkill(craftInfo.reqTeamSkill.x);			
			return skill.level < craftInfo.reqTeamSkill.y;			
		}		
	}
}
