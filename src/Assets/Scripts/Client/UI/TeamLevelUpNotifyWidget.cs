/*
 * Shows the team level-up notice with the new level and the rise in maximum cost over the previous
 * level.
 */
using UnityEngine;

public class TeamLevelUpNotifyWidget : MonoBehaviour
{
	public UILabel labelLevel;
	public UILabel labelCost;
	
	public void Show(Core.MonsterTeamInfo teamInfo, Core.Reward.ExpInfo expInfo)
	{
		gameObject.SetActive(true);
		
		labelLevel.text = string.Format("LV.{0}", expInfo.newLevel);
				
		int oldCost = Core.BalanceManager.getTeamParameter().calcMaxCost(expInfo.newLevel - 1);
		int newCost = Core.BalanceManager.getTeamParameter().calcMaxCost(expInfo.newLevel);
		
		// The square-bracket hex is an NGUI color tag for the gain text.
		labelCost.text = string.Format("{0} > {1} [00cb48](+{2})", oldCost, newCost, newCost - oldCost);
	}
}
