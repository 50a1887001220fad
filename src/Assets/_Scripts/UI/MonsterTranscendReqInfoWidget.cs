/*
 * Shows whether a monster meets the grade needed to transcend. Only the level requirement row is
 * shown, and the label displays the grade one above the balance value, so a reqGrade of 4 reads as
 * 5. Element 0 of LevelState marks the requirement as met and element 1 as unmet. A null monster
 * counts as unmet.
 */
using UnityEngine;
using Core;

public class MonsterTranscendReqInfoWidget : MonoBehaviour {
	
	public GameObject RootReqLevel;
	public GameObject RootReqStrengthenLevel;
	public UILabel LabelReqLevel;
	public UILabel LabelReqStrengthenLevel;
	public GameObject[] LevelState = new GameObject[2];
	public GameObject[] StrengthenState = new GameObject[2];
	
	public void Invalidate(MonsterInfo info)
	{
		gameObject.SetActive (true);
		RootReqLevel.SetActive(true);
		RootReqStrengthenLevel.SetActive(false);
		
		int reqGrade = Core.BalanceManager.getMonsterParameter().transcendInfo.reqGrade;
		LabelReqLevel.text = string.Format (Localizer.LT("code.monsterrebornreqlevelinfowidget.cs.1"), reqGrade + 1);
		if (info != null) {
			LevelState [0].SetActive ( info.grade >= reqGrade );
			LevelState [1].SetActive ( info.grade < reqGrade );
		} else {
			LevelState [0].SetActive ( false );
			LevelState [1].SetActive ( true );
		}
	}
	
}
