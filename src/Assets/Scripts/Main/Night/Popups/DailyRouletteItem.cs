/*
 * Shows one roulette slot. Set writes a localized caption for the slot and activates the icon
 * object that matches the schema's type. For race and material rolls it also passes schema.x to
 * the portrait or item icon on that object. showSprite walks every value of the type enum, so
 * every icon object is switched on or off on each call. SetSelected toggles the slot's highlight
 * object.
 */
using System;
using Core;
using UnityEngine;

public class DailyRouletteItem : MonoBehaviour
{
    public GameObject selected;

    public UILabel label;

    public GameObject GotchaByGrade;
    public GameObject GotchaByRole;
    public GameObject GotchaByRaceType;
    public GameObject Material;

    public GameObject Gold;
    public GameObject Crystal;
    public GameObject Energy;
    public GameObject ClearCard;
    public GameObject GoldCoupon;
    public GameObject ExpCoupon;

    public void Set(DailyRouletteItemSchema schema)
    {
        label.text = getText(schema);
        showSprite(schema);
    }

    private void showSprite(DailyRouletteItemSchema schema)
    {
        // schema.type is a raw integer; a value outside the enum matches no icon, and every icon
        // is switched off.
        Core.DailyRouletteItemType type = (DailyRouletteItemType)schema.type;

        // Enum.GetValues returns an array of the enum's own type, so the as-cast yields
        // DailyRouletteItemType[].
        Core.DailyRouletteItemType[] typeList = System.Enum.GetValues(typeof(Core.DailyRouletteItemType)) as Core.DailyRouletteItemType[];
        foreach (Core.DailyRouletteItemType itemType in typeList)
        {
            var obj = getSprite(itemType);
            if (obj == null)
            {
                // This logs for any enum value that getSprite does not map, or whose field was
                // left unassigned, and that value is then skipped.
                Debug.LogError("Sprite should be added " + itemType);
                continue;
            }

            var active = itemType == type;
            obj.SetActive(active);

            if (active)
            {
                if (type == Core.DailyRouletteItemType.GotchaByRaceType)
                {
                    // The active object must carry a MonsterPortraitWidget for race rolls and an
                    // ItemIconWidget for material rolls, or GetComponent returns null.
                    obj.GetComponent<MonsterPortraitWidget>().Set(schema.x);
                }
                if (type == Core.DailyRouletteItemType.Material)
                {
                    obj.GetComponent<ItemIconWidget>().Set(schema.x);
                }
            }
        }
    }

    private GameObject getSprite(Core.DailyRouletteItemType itemType)
    {
        switch (itemType)
        {
        case Core.DailyRouletteItemType.GotchaByGrade:
            return GotchaByGrade;
        case Core.DailyRouletteItemType.GotchaByRole:
            return GotchaByRole;
        case Core.DailyRouletteItemType.GotchaByRaceType:
            return GotchaByRaceType;
        case Core.DailyRouletteItemType.Material:
            return Material;
        case Core.DailyRouletteItemType.Gold:
            return Gold;
        case Core.DailyRouletteItemType.Crystal:
            return Crystal;
        case Core.DailyRouletteItemType.Energy:
            return Energy;
        case Core.DailyRouletteItemType.ClearCard:
            return ClearCard;
        case Core.DailyRouletteItemType.GoldCoupon:
            return GoldCoupon;
        case Core.DailyRouletteItemType.ExpCoupon:
            return ExpCoupon;
        }

        return null;
    }

    /// <summary>
    /// The meaning of x and y depends on the type. For a grade roll both are shown plus one, so x 2
    /// and y 0 display as 3 and 1. Gold, Crystal, Energy and ClearCard share one format with y as
    /// the shown value. The two coupon types format y through Util.GetMultiplierString.
    /// </summary>
    private string getText(DailyRouletteItemSchema schema)
    {
        Core.DailyRouletteItemType type = (DailyRouletteItemType)schema.type;

        switch (type)
        {
        case Core.DailyRouletteItemType.GotchaByGrade:
            return string.Format(Localizer.LT("code.dailyrouletteitem.cs.1"),
                                 schema.x + 1, schema.y + 1);
        case Core.DailyRouletteItemType.GotchaByRole:
            return string.Format(Localizer.LT("code.dailyrouletteitem.cs.2"),
                        MonsterDescTool.BuildRoleName(schema.x), schema.y + 1);
        case Core.DailyRouletteItemType.GotchaByRaceType:
            // The race case passes a single argument to its format string.
            return string.Format(Localizer.LT("code.dailyrouletteitem.cs.2"),
                                 MonsterDescTool.BuildRaceName(schema.x));
        case Core.DailyRouletteItemType.Material:
            return string.Format(Localizer.LT("code.dailyrouletteitem.cs.4"),
                                 schema.y);
        case Core.DailyRouletteItemType.Gold:
        case Core.DailyRouletteItemType.Crystal:
        case Core.DailyRouletteItemType.Energy:
        case Core.DailyRouletteItemType.ClearCard:
            return string.Format(Localizer.LT("code.dailyrouletteitem.cs.5"),
                                 schema.y);
        case Core.DailyRouletteItemType.GoldCoupon:
            return string.Format(Localizer.LT("code.dailyrouletteitem.cs.2"),
                                 Util.GetMultiplierString(schema.y));
        case Core.DailyRouletteItemType.ExpCoupon:
            return string.Format(Localizer.LT("code.dailyrouletteitem.cs.2"),
                                 Util.GetMultiplierString(schema.y));
        }
        // An unknown type yields null, which is assigned to the label text.
        return null;
    }

    public void SetSelected(bool val)
    {
        // selected must be assigned in the prefab; it is the highlight that RouletteEffect moves
        // around.
        selected.SetActive(val);
    }
}
