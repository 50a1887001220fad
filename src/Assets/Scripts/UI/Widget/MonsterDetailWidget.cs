/*
 * Passes one MonsterInfo to each assigned child widget, skipping any left unassigned. It then
 * fills RaceBonus with two localized lines built from the race's aggression and attack-priority
 * steps.
 */
using Core;
using UnityEngine;

public class MonsterDetailWidget : TabMenu
{
	public MonsterRuneEquipWidget runeEquip;
	public MonsterStatsInfoWidget statsInfo;
	public MonsterStatGraph statsGraph;
	public ItemEquipWidget itemEquip;
	public SkillEquipWidget skillEquip;
	public UILabel RaceBonus;
	
	public void Set(MonsterInfo monsterInfo)
	{
		if (runeEquip != null)
		{
			runeEquip.Set(monsterInfo);
		}

		if (statsInfo != null)
		{
			statsInfo.Set(monsterInfo);
		}

		if( statsGraph != null )
		{
			statsGraph.Load( monsterInfo );
		}

		if( itemEquip != null )
		{
			itemEquip.Set( monsterInfo );
		}

		if( skillEquip != null )
		{
			skillEquip.Set( monsterInfo );
		}

		if( RaceBonus != null )
		{
			MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( monsterInfo.raceType );
			// The step number selects the localization key. For example, aggressionStep 2 reads
			// "MonsterTacticsAggressionStep_2".
			string raceInfoString = "性格：" + Localizer.LT( string.Format( "MonsterTacticsAggressionStep_{0}", raceInfo.aggressionStep ) )
							 + "\n攻击优先级：" + Localizer.LT( string.Format( "MonsterTacticsAtkPriorityStep_{0}", raceInfo.attackPriorityStep ) );
			RaceBonus.text = raceInfoString;
		}
	}
}
