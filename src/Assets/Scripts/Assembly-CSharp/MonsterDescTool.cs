/*
 * Turns monster data into display text and sets up grade-star widgets for the UI. Most builders
 * add a prefix to a race, role, battle type, grade or state number and look the result up through
 * StringResourceManager. Race-based helpers first fetch the race entry from BalanceManager's
 * monster parameters and return an empty string when the race is unknown. The grade setters turn
 * widgets on or off by child name, and both end in SetOver6Grade so the extra star for grades of
 * six and above matches. Extension methods let callers read a monster property and its display cap
 * by a loose, case-insensitive name.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;

public static class MonsterDescTool
{
    /// <summary>
    /// Strengthened monsters get a colour-tagged "+N" suffix. For example, level 12 with strengthen
    /// level 3 gives "LV.12 &lt;race name&gt; [d2ff00]+3".
    /// </summary>
    public static string BuildNameWithLevel(MonsterInfo info)
    {
        if (info.strengthenLevel > 0)
        {
            return string.Format("LV.{0} {1} [d2ff00]+{2}", info.level, info.getName(), info.strengthenLevel);
        }

        return string.Format("LV.{0} {1}", info.level, info.getName());
    }
    
    public static string BuildNameWithStrengthenLevel(MonsterInfo info)
    {
        return BuildNameWithStrengthenLevel(info.raceType, info.strengthenLevel);
    }
    /// <summary>
    /// Works from a bare race number, so callers without a MonsterInfo get the same text; a
    /// strengthen level of zero or below drops the suffix.
    /// </summary>
    public static string BuildNameWithStrengthenLevel(int raceType, int strengthenLevel)
    {
        if (strengthenLevel > 0)
        {
            return string.Format("{0} [d2ff00]+{1}", BuildRaceName(raceType), strengthenLevel);
        }

        return string.Format("{0}", BuildRaceName(raceType));
    }
    public static string BuildGradeName(int gradeType)
    {
        return StringResourceManager.localize("MonsterGrade_" + gradeType);
    }
    /// <summary>
    /// The group text is used only when the caller asks for it and the race number is a group type;
    /// otherwise the single race key is used.
    /// </summary>
    public static string BuildRaceName(int raceType, bool useGroupNameIfGroupType = false)
    {
		if (useGroupNameIfGroupType && MonsterRaceTypeUtil.isGroupType(raceType))
        {
            return StringResourceManager.localize("RaceGroup_" + raceType);
        }
        return StringResourceManager.localize("MonsterRace_" + raceType);
    }
    /// <summary>
    /// Enum ToString yields the member name, so the key is built from the name rather than the
    /// number; a value with no enum member turns into its digits instead.
    /// </summary>
    public static string BuildRoleName(int roleType)
    {
        return StringResourceManager.localize("MonsterRole_" + ((MonsterRoleType)roleType).ToString());
    }

    public static string BuildBattleTypeNameWithRaceType(int raceType)
    {
        MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
        if (raceInfo == null)
        {
            return string.Empty;
        }

        return BuildBattleTypeName(raceInfo.battleType);
    }
    /// <summary>
    /// A battle type of -1 gets its own fixed text instead of an enum-based key.
    /// </summary>
    public static string BuildBattleTypeName(int battleType)
    {
        if (battleType == -1)
        {
            return Localizer.LT("code.monstercollectionlistwidget.cs.1");
        }

        return StringResourceManager.localize("MonsterBattleType_" + ((MonsterBattleType)battleType).ToString());
    }

    public static string BuildMonsterStateName(int state)
    {
        return StringResourceManager.localize("MonsterState_" + state);
    }
    
    /// <summary>
    /// The wild-grade widget is used only when the caller asks for hazard level and the race is a
    /// wild mob; every other case uses the normal star row.
    /// </summary>
    public static void SetGrade(MonsterInfo monsterInfo, GameObject gradeStar, bool useHazardLevel = false)
    {
        gradeStar.SetActive(true);
        
        bool showUseHazardLevel = true;
        if (useHazardLevel == false)
        {
        }
        else if (MonsterRaceTypeUtil.IsWildMob(monsterInfo.raceType))
        {
            showUseHazardLevel = false;
        }

        if (showUseHazardLevel)
        {
            // Hidden here because the normal path only switches numerically named children.
            Transform wildMob = gradeStar.transform.Find("WildMonsterGrade");
            if (wildMob != null)
            {
                wildMob.gameObject.SetActive(false);
            }

            SetGrade(monsterInfo.grade, gradeStar);
        }
        else
        {
            // Stars are children named "1" to "5"; they are all hidden so only the wild-grade
            // badge shows.
            for (int i = 0; i < 5; ++i)
            {
                string starName = string.Format("{0}", i + 1);
                gradeStar.transform.Find(starName).gameObject.SetActive(false);
            }

            GameObject wildMob = UnityHelper.FindChild(gradeStar, "WildMonsterGrade");
            if (wildMob == null)
            {
                return ;
            }
            wildMob.SetActive(true);

            Transform gradeTxtTr = wildMob.transform.Find("Label_Grade");

            // Grade is zero-based, so grade 0 shows as "1".
            gradeTxtTr.GetComponent<UILabel>().text = (monsterInfo.grade + 1).ToString();
            
            // Passing 0 means grade+1 is 1, which is below 6, so the over-six star is always
            // hidden on this path.
            SetOver6Grade(0, gradeStar);
        }
    }

    /// <summary>
    /// Grade is zero-based, and the child whose numeric name equals grade+1 is the only one left
    /// on. For grade 2, child "3" is shown. Children with names that aren't numbers, such as the
    /// wild or over-six widgets, are hidden; SetOver6Grade then turns the over-six star back on
    /// when it applies.
    /// </summary>
    public static void SetGrade(int grade, GameObject gradeStar)
    {
        int childCount = gradeStar.transform.childCount;
        for (int i = 0; i < childCount; ++i )
        {
            Transform child = gradeStar.transform.GetChild(i);
            
            if (child != null)
            {
                int name = 0;
                if (int.TryParse(child.name, out name) == true)
                {
                    child.gameObject.SetActive(name == (grade + 1));
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

        SetOver6Grade(grade, gradeStar);
    }

    /// <summary>
    /// Shows the over-six star and its number when grade+1 is at least 6; for example, grade 5
    /// shows "6". If the widget is missing, it logs a warning and does nothing.
    /// </summary>
    private static void SetOver6Grade(int grade, GameObject gradeStar)
    {
        GameObject star_Over6 = UnityHelper.FindChild(gradeStar, "Star_Over6");

        if (star_Over6 == null)
        {
            Debug.LogWarning("Star_Over6 is not exist");
            return;
        }

        if ((grade + 1) >= 6)
        {
            star_Over6.SetActive(true);

            // If no label is found among the children, the named child is tried as a fallback.
            UILabel gradeLabel = star_Over6.GetComponentInChildren<UILabel>();
            if (gradeLabel == null)
            {
                gradeLabel = UnityHelper.FindChild(star_Over6, "*Label_StarNumber").GetComponent<UILabel>();
            }

            if (gradeLabel != null)
            {
                gradeLabel.text = (grade + 1).ToString();
            }
        }
        else
        {
            star_Over6.SetActive(false);
        }
    }

    /// <summary>
    /// Lists one coloured line per race bonus, but only for abilities the monster already has above
    /// zero. If none qualify, the result is a grey "none" style text.
    /// </summary>
    public static string BuildRaceBonus(MonsterInfo info)
    {
        MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(info.raceType);
        if (raceInfo == null)
        {
            return string.Empty;
        }

        List<string> bonusList = new List<string>();
        
        foreach (KeyValuePair<int, int> pair in raceInfo.bonusAbilityMap)
        {
            int key = Convert.ToInt32(pair.Key);
            int bonus = pair.Value;

            if (info.getAbilityById(key) <= 0)
            {
                continue;
            }

            // Ability id 0 is shown as an HP gain, not a raw number: HP is worked out for base
            // stamina and for stamina plus the bonus, and the difference is shown. If
            // calcHpForStamina gives 500 for stamina 50 and 560 for stamina 55, a bonus of 5 shows
            // "+60".
            if (key == 0)
            {
                MonsterHexagonAbilities abilities = info.calcHexagonAbilities(MonsterInfoApplyAndCalcType.Pure);

                int oldHp = BalanceManager.getBattleParameter().calcHpForStamina(abilities.stamina);
                int newHp = BalanceManager.getBattleParameter().calcHpForStamina(abilities.stamina + bonus);
                bonusList.Add(string.Format("[EAFF00]+{0} {1}", newHp - oldHp, StringResourceManager.localize("Label_HP")));
            }
            else
            {
                bonusList.Add(string.Format("[EAFF00]+{0} {1}", bonus, StringResourceManager.localize("Ability_" + key)));
            }
        }

        if (bonusList.Count == 0)
        {
            return "[" + ColorPack.ColorToHex(Color.gray) + Localizer.LT( "code.monsterdesctool.cs.1");
        }
        
        string returnBonus = string.Empty;

        int index = 0;
        foreach (string bonus in bonusList)
        {
            returnBonus += bonus;

            if (index < bonusList.Count - 1)
            {
                returnBonus += "\n";
            }
        }

        // Each entry is followed by a newline, so trimming the last one leaves single line breaks
        // between entries and none at the end.
        return returnBonus.TrimEnd('\n');
    }
    
    public static void SetExp(MonsterInfo monsterInfo, UILabel label, UISlider gauge)
    {
        SetExp(monsterInfo.level, monsterInfo.maxLevel, monsterInfo.exp, label, gauge);
    }
    /// <summary>
    /// At max level, the label reads "MAX" and the gauge is full. Otherwise the label shows
    /// current/needed and the gauge shows their ratio; with 30 exp and a need of 120, that is
    /// "30/120" and 0.25. A null label or gauge is skipped.
    /// </summary>
    public static void SetExp(
        int level,
        int maxLevel,
        int curExp,
        UILabel label,
        UISlider gauge)
    {
        if (level == maxLevel)
        {
            if (label != null)
            {
                label.text = "MAX";
            }

            if (gauge != null)
            {
                gauge.sliderValue = 1.0f;
            }
        }
        else
        {
            int maxExp = BalanceManager.getMonsterParameter().calcMaxExp(level);

            if (label != null)
            {
                label.text = curExp.ToString() + "/" + maxExp.ToString();
            }

            if (gauge != null)
            {
                gauge.sliderValue = ((float)curExp / (float)maxExp);
            }
        }
    }
    
    /// <summary>
    /// The name is lowercased and trimmed before matching, so "MaxHP " and "maxhp" match the same
    /// case. An unknown name returns null. Numbers come back boxed, and role and race come back as
    /// localized strings.
    /// </summary>
    public static object GetProperty(this MonsterInfo info, string name)
    {
        switch (name.ToLower().Trim())
        {
            case "_id": return info._id;
            case "grade":return info.grade;
            case "roletype" : return info.getLocallizeRoleType();
            case "racetype" : return info.getName();
            case "level" : return info.level;
            case "curhp" : return info.getMaxHp();
            case "stamina" : return info.getAbility(MonsterAbilityType.BaseAbilityStart);
            case "defense": return info.getAbility(MonsterAbilityType.Defense);
            case "agility" : return info.getAbility(MonsterAbilityType.Agility);
            case "meleeatk": return info.getAbility(MonsterAbilityType.BattleAbilityStart);
            case "rangeatk" : return info.getAbility(MonsterAbilityType.RangeAtk);
            case "magicatk" : return info.getAbility(MonsterAbilityType.MagicAtk);
            case "heal" : return info.getAbility(MonsterAbilityType.Heal);
            case "intelligence" : return info.getAbility(MonsterAbilityType.Intelligence);
            case "exp": return info.exp;
            case "cost": return info.getCost();
            case "battlepower": return info.getBattlePower();
            case "price" : return info.getPrice();
            case "perception": return info.getAbility(MonsterAbilityType.Perception);
            case "maxhp": return info.getMaxHp();
            case "maxlevel": return info.maxLevel;
            case "power" : return info.getPower();
            case "remodellevel" : return info.remodelLevel;
            default: return null;
        }
    }

    /// <summary>
    /// Gives a fixed upper bound for each property name. "level" uses the monster's own maxLevel,
    /// "maxlevel" uses the game-wide transcend maximum, and any other name gets 400.
    /// </summary>
    public static int getMaxAbility(this MonsterInfo info, string name)
    {
        switch (name.ToLower().Trim())
        {
            case "battlepower":
                {
                	return 9999;
                }
			case "curhp":
				{
					return 1000;
				}
			case "maxhp":
				{
					return 1000;
				}
			case "cost":
				{
					return 14;
				}
			case "level":
				{
					return info.maxLevel;
				}
			case "maxlevel":
				{
					return BalanceManager.getMonsterParameter().getMaxTranscendLevel();
				}
            default: return 400;
        }
    }

    public static string BuildMagicAttrName(MonsterInfo info)
    {
        MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(info.raceType);
        if (raceInfo != null)
        {
            return BuildMagicAttrName(raceInfo.magicAttrType);
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Checks bits in a fixed order and the first set bit wins, so a value with both Fire and Ice
    /// returns the Fire text. A value with no known bit gets the final fallback text.
    /// </summary>
    public static string BuildMagicAttrName(int magicAttrType)
    {
        if ((magicAttrType & (int)MonsterMagicAttrType.Lightning) > 0)
        {
            return Localizer.LT("code.monsterdesctool.cs.2");
        }
        
        if ((magicAttrType & (int)MonsterMagicAttrType.Fire) > 0)
        {
            return Localizer.LT("code.monsterdesctool.cs.3");
        }
        if ((magicAttrType & (int)MonsterMagicAttrType.Posion) > 0)
        {
            return Localizer.LT("code.monsterdesctool.cs.4");
        }
        
        if ((magicAttrType & (int)MonsterMagicAttrType.Ice) > 0)
        {
            return Localizer.LT("code.monsterdesctool.cs.5");
        }
        
        if ((magicAttrType & (int)MonsterMagicAttrType.Holy) > 0)
        {
            return Localizer.LT("code.monsterdesctool.cs.6");
        }
        
        if ((magicAttrType & (int)MonsterMagicAttrType.Dark) > 0)
        {
            return Localizer.LT("code.monsterdesctool.cs.7");
        }
        
        return Localizer.LT("code.monsterdesctool.cs.8");
    }
    
    /// <summary>
    /// A value equal to every bit gets the combined icon before single bits are checked. The
    /// single-bit checks run in a different order from BuildMagicAttrName, starting with Dark. A
    /// value with no known bit gives an empty name.
    /// </summary>
    public static string GetMagicAttrIconName(int magicAttrType)
    {
        if (magicAttrType == Global.AllBit<int>())
        {
            return "Icon_Material_All";
        }
        else if (Global.isFlagSet(magicAttrType, (int)MonsterMagicAttrType.Dark))
        {
            return "Icon_Material_Dark";
        }
        else if (Global.isFlagSet(magicAttrType, (int)MonsterMagicAttrType.Fire))
        {
            return "Icon_Material_Fire";
        }
        else if (Global.isFlagSet(magicAttrType, (int)MonsterMagicAttrType.Holy))
        {
            return "Icon_Material_Holy";
        }
        else if (Global.isFlagSet(magicAttrType, (int)MonsterMagicAttrType.Ice))
        {
            return "Icon_Material_Ice";
        }
        else if (Global.isFlagSet(magicAttrType, (int)MonsterMagicAttrType.Lightning))
        {
            return "Icon_Material_Lightning";
        }
        else if (Global.isFlagSet(magicAttrType, (int)MonsterMagicAttrType.Posion))
        {
            return "Icon_Material_Poison";
        }
        else
        {
            return string.Empty;
        }
    }

    public static string getName(this MonsterInfo info)
    {
        return BuildRaceName(info.raceType);
    }

    public static string getName(int raceType)
    {
        return BuildRaceName(raceType);
    }

    public static string getLocallizeRoleType(this MonsterInfo info)
    {
        return getLocallizeRoleType(info.raceType, info.roleType);
    }

    /// <summary>
    /// Offering mobs are split into strengthen, evolution or a general offering text, checked in
    /// that order. Other races show either wild-mob text or their role name. The default roleType
    /// of -1 reaches BuildRoleName unchanged.
    /// </summary>
    public static string getLocallizeRoleType(int raceType, int roleType = -1)
    {
        if (MonsterRaceTypeUtil.IsOfferingMob(raceType))
        {
            if (MonsterRaceTypeUtil.IsStrengthenMob( raceType ))
            {
                return Localizer.LT("code.monsterdesctool.cs.9");
            }
            else if (MonsterRaceTypeUtil.IsEvolutionMob( raceType ))
            {
                return Localizer.LT("code.monsterdesctool.cs.10");
            }

            return Localizer.LT("code.mgmonsterinfo.cs.1");
        }

        return MonsterRaceTypeUtil.IsWildMob( raceType ) ? Localizer.LT("code.mgmonsterinfo.cs.2") : BuildRoleName(roleType);
    }

    /// <summary>
    /// Same bit priority as BuildMagicAttrName, but uses filter texts, gives the all-bits value its
    /// own text, and falls back to the literal "UnknownAttr".
    /// </summary>
    internal static string BuildMagicAttrFilterName(int magicAttrType)
    {
        if (magicAttrType == Global.AllBit<int>())
        {
            return Localizer.LT("code.monstercollectionlistwidget.cs.10");
        }

        if ((magicAttrType & (int)MonsterMagicAttrType.Lightning) > 0)
        {
            return Localizer.LT("code.monstercollectionlistwidget.cs.11");
        }
        
        if ((magicAttrType & (int)MonsterMagicAttrType.Fire) > 0)
        {
            return Localizer.LT("code.monstercollectionlistwidget.cs.12");
        }
        if ((magicAttrType & (int)MonsterMagicAttrType.Posion) > 0)
        {
            return Localizer.LT("code.monstercollectionlistwidget.cs.13");
        }
        
        if ((magicAttrType & (int)MonsterMagicAttrType.Ice) > 0)
        {
            return Localizer.LT("code.monstercollectionlistwidget.cs.14");
        }
        
        if ((magicAttrType & (int)MonsterMagicAttrType.Holy) > 0)
        {
            return Localizer.LT("code.monstercollectionlistwidget.cs.15");
        }
        
        if ((magicAttrType & (int)MonsterMagicAttrType.Dark) > 0)
        {
            return Localizer.LT("code.monstercollectionlistwidget.cs.16");
        }

        return "UnknownAttr";
    }
}
