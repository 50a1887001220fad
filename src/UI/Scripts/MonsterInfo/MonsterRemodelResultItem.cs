/*
 * Fills one stat row of the remodel result, taking the stat from the label object's name. The part
 * after the Info_ prefix, lower-cased, names the property read from the old and new monster. Below
 * the remodel cap it shows the old and new values; at the cap it shows the new value alone. Colors
 * come from the HP color for HP stats, and otherwise from the value's grade against that stat's
 * maximum.
 */
using System.Collections.Generic;
using Core;
using UnityEngine;

public class MonsterRemodelResultItem : MonoBehaviour
{
	public UILabel labelValue;
	public GameObject iconMax;
	public UILabel labelNextValue;

	static Dictionary<string, int> MAXSTAT;

	public void Set(MonsterInfo oldInfo, MonsterInfo newInfo)
	{
		int remodelMax = BalanceManager.getMonsterParameter().getMaxRemodelLevel(oldInfo.promotionGrade);

		if(!labelValue.name.StartsWith("Info_"))
		{
			labelValue.text = "Invalid Name";
			return;
		}
		
		// e.g. an object named Info_Attack reads the property attack.
		string propName = labelValue.name;
		int pos = propName.IndexOf("Info_");
		propName = propName.Remove(pos, "Info_".Length);
		propName = propName.ToLower();

		int oldVal = (int)MonsterDescTool.GetProperty(oldInfo, propName);
		int newVal = (int)MonsterDescTool.GetProperty(newInfo, propName);

		string oldValHex = GetPropertyColor(propName, oldInfo, oldVal);
		string newValHex = GetPropertyColor(propName, newInfo, newVal);

		if(oldInfo.remodelLevel < remodelMax)
		{
			labelValue.text = string.Format("[{0}]{1}[-]", oldValHex, oldVal);
			if(propName == "maxhp")
			{
				// The next max HP comes from getMaxHp rather than from the property value.
				labelNextValue.text = string.Format("[{0}]{1}[-]", newValHex, newInfo.getMaxHp());
			}
			else
			{
				labelNextValue.text = string.Format("[{0}]{1}[-]", newValHex, newVal);
			}
			iconMax.SetActive(false);
		}
		else
		{
			newVal = oldVal = (int)MonsterDescTool.GetProperty(newInfo, propName);
			string newValHex2 = GetPropertyColor(propName, newInfo, newVal);
			labelValue.text = string.Format("[{0}]{1}[-]", newValHex2, newVal);

			labelNextValue.text = string.Empty;
			iconMax.SetActive(false);
		}
	}

	string GetPropertyColor(string propName, MonsterInfo info, int newVal)
	{
		switch(propName)
		{
		case "curhp":
		case "maxhp":
			return ColorPack.ColorToHex(ColorPack.Instance.GetHpColor(info.getMaxHp()));
		default:
			return UIUtil.GetGradeHexColor(newVal, MonsterDescTool.getMaxAbility(info, propName), labelValue.color);
		}
	}
}
