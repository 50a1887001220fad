/*
 * Shows a required race's portrait with a cur/total count, activating disable while cur is below
 * total.
 */
using UnityEngine;
using Core;

public class NecessaryMercItem : MonoBehaviour {
	public GameObject disable;
	public MonsterPortraitWidget portrait;
	public UILabel amount;
	public void Set(int raceType,int cur,int total){
		portrait.Set(raceType,-1);
		disable.SetActive(cur < total);
		amount.text = string.Format("{0}/{1}", cur, total);
	}
	
}
