/*
 * Fills one stat row of a reshape preview by comparing one stat of an old and a new MonsterInfo.
 * The stat is chosen by the name of labelValue's GameObject. labelValue shows the old value in a
 * grade or HP color, while labelNextValue shows the signed change.
 */
using UnityEngine;
using Core;
using System.Collections.Generic;
using System;

public class MonsterReshapeResultItem : MonoBehaviour {

    public UILabel labelValue;
    public GameObject iconMax;
    public UILabel labelNextValue;

    public void Set(MonsterInfo oldInfo, MonsterInfo newInfo )
    {
        // A name without the Info_ prefix cannot map to a stat, so the row shows an error text and
        // stops.
        if (!labelValue.name.StartsWith("Info_"))
        {
            labelValue.text = "Invalid Name";
            return;
        }

        string propName = labelValue.name;
        // Strips the prefix and lowercases the rest, e.g. Info_MaxHp becomes maxhp, which is the
        // key passed to MonsterDescTool.GetProperty.
        int ind = propName.IndexOf("Info_"); propName = propName.Remove(ind, "Info_".Length);
        propName = propName.ToLower();

		int beforeValue = (int)MonsterDescTool.GetProperty(oldInfo, propName);
		// With no new info, the after value equals the before value, so delta is zero and the row
		// shows a gray dash.
		int afterValue	= (newInfo != null) ? (int)MonsterDescTool.GetProperty(newInfo, propName) : beforeValue;

        // Before Label
        string beforeColor = GetPropertyColor(propName, oldInfo, beforeValue);
		labelValue.text	= string.Format("[{0}]{1}[-]", beforeColor, beforeValue);

        // After Label
        string afterColor = (newInfo != null) ? GetPropertyColor(propName, newInfo, afterValue) : beforeColor;

        // Next Label
        int delta = afterValue - beforeValue;
        string textColor = ColorPack.ColorToHex((Color32)Color.gray);
        if (delta > 0)
        {
            textColor = ColorPack.ColorToHex((Color32)Color.green);
        }
        else if (delta < 0)
        {
            textColor = ColorPack.ColorToHex((Color32)Color.red);
        }
        labelNextValue.gameObject.SetActive(true);
        if(delta!=0)
            labelNextValue.text = string.Format("[{0}]({1})[-]", textColor, delta.ToString("+#;-#;-"));
        else
            labelNextValue.text = string.Format("[{0}]-[-]", textColor);

        iconMax.SetActive(false);
    }

    private string GetPropertyColor(string propName, MonsterInfo info, int newVal)
    {
        switch (propName)
        {
            case "curhp":
            case "maxhp":
                // Both HP keys are colored from the monster's max HP, whatever value was passed
                // in.
                return ColorPack.ColorToHex( ColorPack.Instance.GetHpColor(info.getMaxHp()) );
            default:
                return UIUtil.GetGradeHexColor(newVal, MonsterDescTool.getMaxAbility(info, propName), labelValue.color);
        }
    }

    private int GetMaxValue(string propName, MonsterInfo info)
    {
        switch (propName)
        {
            case "curhp":
            case "maxhp":
                return info.getMaxHp();
            default:
                return MonsterDescTool.getMaxAbility( info, propName );
        }
    }
}
