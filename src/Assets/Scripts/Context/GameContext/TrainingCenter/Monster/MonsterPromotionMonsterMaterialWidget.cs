/*
 * Shows one monster race required for a promotion. It compares how many matching team monsters
 * there are against the number needed, and also shows the race's name, portrait and grade star. On
 * click it passes the race type to the stored callback.
 */
using System.Collections.Generic;
using Core;
using UnityEngine;

public class MonsterPromotionMonsterMaterialWidget : MonoBehaviour
{
	public UILabel Name;
	public MonsterPortraitWidget portrait;
	public GameObject gradeStar;
	public GameObject disabled;
	public GameObject checkNo;
	public GameObject checkOk;
	public UILabel numberLabel;


	int _raceType = 0;
	PromotionCallback _callback = null;
	public void Invalidate(MonsterInfo monsterInfo, int raceType, int num, PromotionCallback callback)
	{
		_raceType = raceType;
		_callback = callback;
		MonsterTeamScheme teamInfo = Session.Instance.teamInfo;
		List<MonsterInfo> monsterInfoList = teamInfo.findMonstersByRaceType(raceType, monsterInfo);
		// A null list counts as not enough; e.g. 2 matches against a num of 3 shows checkNo and
		// the label 2/3.
		bool isOk = (monsterInfoList != null && monsterInfoList.Count >= num);
		checkOk.SetActive(isOk);
		checkNo.SetActive(!isOk);
			
		if(monsterInfoList != null && monsterInfoList.Count > 0)
		{
			numberLabel.text = string.Format("{0}/{1}", monsterInfoList.Count, num);
			disabled.SetActive(false);
		}
		else
		{
			numberLabel.text = string.Format("{0}/{1}", 0, num);
			disabled.SetActive(true);
		}
		
		Name.text = MonsterDescTool.BuildRaceName(raceType);
		portrait.Set(raceType);
		MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
		MonsterDescTool.SetGrade(raceInfo.grade, gradeStar);
	}
	
	void OnClickHandler()
	{
		if (_callback != null)
			_callback(_raceType);
	}
}
