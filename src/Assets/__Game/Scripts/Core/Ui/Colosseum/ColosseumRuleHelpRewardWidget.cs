/*
 * Displays one reward row: an optional name plus crystal, gold and colosseum coin amounts. The
 * name label may be absent, in which case only the three amounts are set.
 */
using UnityEngine;

public class ColosseumRuleHelpRewardWidget : MonoBehaviour {
    public UILabel labelName;
    public UILabel labelCrystal;
    public UILabel labelGold;
    public UILabel labelColoCoin;

    public void Set(string name, int crystal, int gold, int coloCoin) {
        if(labelName != null) {
            labelName.text = name;
        }
        
        labelCrystal.text = crystal.ToString();
        labelGold.text = gold.ToString();
        labelColoCoin.text = coloCoin.ToString();
    }
}
