/*
 * Shows a monster's level as "LV.n". It passes level, max level and experience to
 * MonsterDescTool.SetExp, which fills the experience label and progress bar.
 */
using Core;
using UnityEngine;

public class MonsterLevelExpWidget : MonoBehaviour
{
	public UILabel Label_LV;
	public UILabel Label_Exp;
	public UISlider ProgressBar;
	
	////////////////////////////////////////////////////////////////////////////////
	
	public void Set(MonsterInfo monsterInfo)
	{
		// 최대 레벨
		int maxLevel = BalanceManager.getMonsterParameter().getMaxMonsterLevel( monsterInfo.grade );
		
		if (Label_LV != null)
		{
			Label_LV.text = string.Format( "LV.{0}", monsterInfo.level );
		}
		
		MonsterDescTool.SetExp( monsterInfo.level, monsterInfo != null ? monsterInfo.maxLevel : maxLevel, monsterInfo.exp, Label_Exp, ProgressBar );
	}
}
