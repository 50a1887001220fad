/*
 * Shows the level and strengthen-level requirements for mixing, read from the balance data's
 * mixInfo. For each requirement it activates one of two state objects: index 0 when the monster
 * meets it and index 1 when it does not.
 */
using UnityEngine;

public class MonsterMixReqLevelInfoWidget : MonoBehaviour {
	public GameObject RootReqLevel;
	public GameObject RootReqStrengthenLevel;
	public UILabel LabelReqLevel;
	public UILabel LabelReqStrengthenLevel;

	public GameObject[] LevelState = new GameObject[2];
	public GameObject[] StrengthenState = new GameObject[2];

	public void Invalidate (Core.MonsterInfo info)
    {
        gameObject.SetActive(true);

		RootReqLevel.SetActive(true);
		RootReqStrengthenLevel.SetActive(true);

        LabelReqLevel.text = string.Format(Localizer.LT("code.monstermixreqlevelinfowidget.cs.1"), Core.BalanceManager.getMonsterParameter().mixInfo.reqLevel);
        // When no strengthen level is required (a value of 0 or less), a separate localized text
        // is shown instead of the formatted number.
        LabelReqStrengthenLevel.text = (Core.BalanceManager.getMonsterParameter().mixInfo.reqStrengthenLevel > 0) ?
            string.Format(Localizer.LT("code.monstermixreqlevelinfowidget.cs.2"), Core.BalanceManager.getMonsterParameter().mixInfo.reqStrengthenLevel) : Localizer.LT("code.monstermixreqlevelinfowidget.cs.3");

        LevelState[0].SetActive(info.level >= Core.BalanceManager.getMonsterParameter().mixInfo.reqLevel);
		LevelState[1].SetActive(info.level < Core.BalanceManager.getMonsterParameter().mixInfo.reqLevel);

		StrengthenState[0].SetActive(info.strengthenLevel >= Core.BalanceManager.getMonsterParameter().mixInfo.reqStrengthenLevel);
		StrengthenState[1].SetActive(info.strengthenLevel < Core.BalanceManager.getMonsterParameter().mixInfo.reqStrengthenLevel);
	}
}
