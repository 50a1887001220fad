/*
 * Chooses which sprite an item slot shows for an integer item type, and which frame sprite shows
 * its grade. Set sorts the type into empty, rune, soulstone or monster item, blueprint group, or
 * ordinary item, and hands it to SetEmptyIcon, SetRuneIcon, SetSoulstoneIcon or SetIcon. Those
 * methods share three sprites: icon for plain item art, port for portraits, and runeIcon, which is
 * built lazily the first time a rune is shown. Each one hides the sprites it does not use, so a
 * widget can be reused for a different item type. The static Get* methods return the same sprite
 * names as strings without touching any widget, and GetItemSpriteName follows the same branch
 * order as Set.
 */
using UnityEngine;
using Core;

public class ItemIconWidget : MonoBehaviour
{
    /// <summary>
    /// Main item sprite. Set activates it without a null check, so it must be assigned. SetRuneIcon
    /// also copies its atlas, layer, parent and position when building the rune sprite.
    /// </summary>
    public UISprite icon;
    /// <summary>
    /// Portrait sprite used for soulstones and monster items. Most paths check it for null before
    /// hiding or showing it, so it may be left unassigned on widgets that never show portraits.
    /// </summary>
    public UISprite port;
    /// <summary>
    /// Optional frame sprite whose name Set chooses from the item's grade. It is skipped when null.
    /// </summary>
    public UISprite gradeIcon;

    /// <summary>
    /// Created by SetRuneIcon on first use and kept for the life of the widget. It stays null until
    /// a rune is shown, so every other path checks it for null before hiding it.
    /// </summary>
    private UISprite runeIcon;

    /// <summary>
    /// Shows the item art for itemType and then updates the grade frame. The type is tested in a
    /// fixed order, so a value that passes more than one ItemTypeUtil check takes the first branch
    /// that matches. -1 is treated as an empty slot.
    /// </summary>
    public void Set(int itemType)
    {
        // This runs before the branch because SetRuneIcon and the portrait paths of
        // SetSoulstoneIcon hide icon again, while the other branches leave it visible. Without
        // this step, a widget that last showed a rune or portrait would keep icon hidden when it
        // switches to a plain item.
        icon.gameObject.SetActive(true);
        if (itemType == -1)
        {
            SetEmptyIcon();
        }
        else if (ItemTypeUtil.isRune(itemType))
        {
            // Runes get their own sprite built beside icon rather than reusing icon's sprite name.
            SetRuneIcon(itemType);
        }
        else if (ItemTypeUtil.isSoulStone(itemType) || ItemTypeUtil.isMonsterItem(itemType))
        {
            // Both soulstones and monster items go through SetSoulstoneIcon, which then tells them
            // apart to pick a portrait or element art.
            SetSoulstoneIcon(itemType);
        }
        else if (ItemTypeUtil.isBlueprintGroup(itemType))
        {
            // Blueprint groups use a fixed icon type, without looking up the item table.
            SetIcon(ItemIconType.BluePrint_Group);
        }
        else
        {
            // Item info is built only to read its iconType. A null result, such as a type the
            // table does not know, falls back to the empty-slot sprite.
            var itemInfo = BalanceManager.getItemTable().createItemInfo(-1, itemType, 1);
            if (itemInfo != null)
                SetIcon((ItemIconType)itemInfo.iconType);
            else
                SetEmptyIcon();
        }

        // Grade defaults to 0 when the lookup below returns null, which gives the same frame as
        // grade 1.
        int grade = 0;

        // A second lookup is made for every type, including -1, runes and soulstones, so the grade
        // frame is set on every path where gradeIcon is assigned.
        var itemInfo2 = BalanceManager.getItemTable().createItemInfo(-1, itemType, 1);
        if (itemInfo2 != null)
            grade = itemInfo2.grade;

        // Grades map to frame sprites as 0 and 1 to slot 1, 2 to slot 2, 3 to slot 4, 4 to slot 3,
        // and 5 or more to slot 6. A negative grade matches no branch, so the frame keeps whatever
        // sprite it had.
        if (gradeIcon != null)
        {
            if (grade == 0)
            {
                gradeIcon.spriteName = "Common_IconSlot_1";
            }
            else if (grade == 1)
            {
                gradeIcon.spriteName = "Common_IconSlot_1";
            }
            else if (grade == 2)
            {
                gradeIcon.spriteName = "Common_IconSlot_2";
            }
            else if (grade == 3)
            {
                gradeIcon.spriteName = "Common_IconSlot_4";
            }
            else if (grade == 4)
            {
                gradeIcon.spriteName = "Common_IconSlot_3";
            }
            else if (grade >= 5)
            {
                gradeIcon.spriteName = "Common_IconSlot_6";
            }
        }
    }

    /// <summary>
    /// Clears the slot to the plain frame sprite and hides the portrait. It does not touch
    /// runeIcon, so a caller that needs the rune gone must hide it separately.
    /// </summary>
    public void SetEmptyIcon()
    {
        if (port != null)
            port.gameObject.SetActive(false);
        icon.spriteName = "Common_IconSlot";
    }

    /// <summary>
    /// Handles three cases in order. Specified soulstones and monster items both show a portrait
    /// looked up by monster id and hide icon. Any other type shows element art on icon and hides
    /// the portrait.
    /// </summary>
    public void SetSoulstoneIcon(int itemType)
    {
        // Hidden first so that a rune shown earlier on this widget does not stay on top of the
        // portrait or soulstone art.
        if (runeIcon != null)
            runeIcon.gameObject.SetActive(false);

        //perfect match soulstone
        if (ItemTypeUtil.isSpecifiedSoulStone(itemType))
        {
            if (port != null)
                port.gameObject.SetActive(true);
            if (icon != null)
                icon.gameObject.SetActive(false);

            // The monster id is the item type minus 1000000. For example, item type 1000123 looks
            // up portrait 123. If no entry is found, the placeholder portrait sprite is used.
            int MonsterID = itemType - 1000000;
            PortraitInfo getInfo = PortraitInfoDB.Instance.Find(MonsterID);
            if (getInfo != null)
            {
                port.spriteName = getInfo.spriteName;
            }
            else
            {
                port.spriteName = "MercIcon_None";
            }
            // Returning here keeps port visible and icon hidden. The element branch below is never
            // reached for this case.
            return;
        }
        //monster junk
        else if (ItemTypeUtil.isMonsterItem(itemType))
        {
            if (port != null)
                port.gameObject.SetActive(true);
            if (icon != null)
                icon.gameObject.SetActive(false);

            // Monster items use an offset of 500000 instead. For example, 500042 looks up portrait
            // 42, again with the placeholder sprite if nothing is found.
            int MonsterID = itemType - 500000;
            PortraitInfo getInfo = PortraitInfoDB.Instance.Find(MonsterID);
            if (getInfo != null)
            {
                port.spriteName = getInfo.spriteName;
            }
            else
            {
                port.spriteName = "MercIcon_None";
            }
            return;
        }
        //elsement soulstone
        else
        {
            // The element branch draws on icon, so the portrait is hidden. Icon stays active from
            // Set's earlier SetActive call.
            if (port != null)
                port.gameObject.SetActive(false);

            string imageName = string.Empty;
            // Only the six _A element soulstone types have their own art. Any other value reaching
            // this switch shows the empty-slot sprite.
            switch ((ItemType)itemType)
            {
                case ItemType.SoulStone_Fire_A:
                    imageName = "Item_SoulStone_Fire";
                    break;
                case ItemType.SoulStone_Ice_A:
                    imageName = "Item_SoulStone_Ice";
                    break;
                case ItemType.SoulStone_Lightning_A:
                    imageName = "Item_SoulStone_Lightning";
                    break;
                case ItemType.SoulStone_Poison_A:
                    imageName = "Item_SoulStone_Poison";
                    break;
                case ItemType.SoulStone_Holy_A:
                    imageName = "Item_SoulStone_Holy";
                    break;
                case ItemType.SoulStone_Dark_A:
                    imageName = "Item_SoulStone_Dark";
                    break;
                default:
                    imageName = "Common_IconSlot";
                    break;
            }

            icon.spriteName = imageName;
        }
    }

    /// <summary>
    /// Returns the sprite name that SetSoulstoneIcon would show for itemType, using the same
    /// offsets (1000000 for specified soulstones, 500000 for monster items) and the same fallbacks,
    /// but changes no widget. Keep both methods in step when changing the mapping.
    /// </summary>
    public static string GetSoulstoneIcon(int itemType)
    {
        // Every branch below assigns strOut, so this initial empty value is never returned.
        string strOut = string.Empty;
        //perfect match soulstone
        if (ItemTypeUtil.isSpecifiedSoulStone(itemType))
        {
            int MonsterID = itemType - 1000000;
            PortraitInfo getInfo = PortraitInfoDB.Instance.Find(MonsterID);
            if (getInfo != null)
            {
                strOut = getInfo.spriteName;
            }
            else
            {
                strOut = "MercIcon_None";
            }
        }
        //monster junk
        else if (ItemTypeUtil.isMonsterItem(itemType))
        {
            int MonsterID = itemType - 500000;
            PortraitInfo getInfo = PortraitInfoDB.Instance.Find(MonsterID);
            if (getInfo != null)
            {
                strOut = getInfo.spriteName;
            }
            else
            {
                strOut = "MercIcon_None";
            }
        }
        //elsement soulstone
        else
        {
            // Same six element cases as SetSoulstoneIcon. Anything else returns the empty-slot
            // sprite name.
            switch ((ItemType)itemType)
            {
                case ItemType.SoulStone_Fire_A:
                    strOut = "Item_SoulStone_Fire";
                    break;
                case ItemType.SoulStone_Ice_A:
                    strOut = "Item_SoulStone_Ice";
                    break;
                case ItemType.SoulStone_Lightning_A:
                    strOut = "Item_SoulStone_Lightning";
                    break;
                case ItemType.SoulStone_Poison_A:
                    strOut = "Item_SoulStone_Poison";
                    break;
                case ItemType.SoulStone_Holy_A:
                    strOut = "Item_SoulStone_Holy";
                    break;
                case ItemType.SoulStone_Dark_A:
                    strOut = "Item_SoulStone_Dark";
                    break;
                default:
                    strOut = "Common_IconSlot";
                    break;
            }
        }
        return strOut;
    }

    /// <summary>
    /// Maps each rune item type to its sprite name. Any type not listed returns an empty string,
    /// which callers then use as the sprite name.
    /// </summary>
    public static string GetRuneIconSpriteName(int itemType)
    {
        string spriteName = string.Empty;
        // The shape follows the letter after "Rune_": A uses Rectangle, B uses Triangle, C uses
        // Circle. The number mostly follows the next letter, with N, M, R and E giving 01 to 04.
        // Not every case follows that pattern, so read each case before changing one instead of
        // deriving names from the enum.
        switch ((ItemType)itemType)
        {
            // Rune_Start has an entry of its own, giving the first rectangle sprite.
            case ItemType.Rune_Start:
                spriteName = "Icon_Rune_Rectangle_01"; break;
            case ItemType.Rune_A_M_MeleeAttack:
                spriteName = "Icon_Rune_Rectangle_02"; break;
            case ItemType.Rune_A_R_MeleeAttack:
                spriteName = "Icon_Rune_Rectangle_03"; break;
            case ItemType.Rune_A_E_MeleeAttack:
                spriteName = "Icon_Rune_Rectangle_04"; break;
            case ItemType.Rune_A_N_RangeAttack:
                spriteName = "Icon_Rune_Rectangle_01"; break;
            case ItemType.Rune_A_M_RangeAttack:
                spriteName = "Icon_Rune_Rectangle_02"; break;
            case ItemType.Rune_A_R_RangeAttack:
                spriteName = "Icon_Rune_Rectangle_03"; break;
            // This case gives 03, not the 04 the other E cases use.
            case ItemType.Rune_A_E_RangeAttack:
                spriteName = "Icon_Rune_Rectangle_03"; break;
            case ItemType.Rune_A_N_MagicAttack:
                spriteName = "Icon_Rune_Rectangle_01"; break;
            case ItemType.Rune_A_M_MagicAttack:
                spriteName = "Icon_Rune_Rectangle_02"; break;
            case ItemType.Rune_A_R_MagicAttack:
                spriteName = "Icon_Rune_Rectangle_03"; break;
            case ItemType.Rune_A_E_MagicAttack:
                spriteName = "Icon_Rune_Rectangle_04"; break;
            case ItemType.Rune_A_N_Heal:
                spriteName = "Icon_Rune_Rectangle_01"; break;
            case ItemType.Rune_A_M_Heal:
                spriteName = "Icon_Rune_Rectangle_02"; break;
            case ItemType.Rune_A_R_Heal:
                spriteName = "Icon_Rune_Rectangle_03"; break;
            case ItemType.Rune_A_E_Heal:
                spriteName = "Icon_Rune_Rectangle_04"; break;
            case ItemType.Rune_A_N_PhyDef:
                spriteName = "Icon_Rune_Rectangle_01"; break;
            case ItemType.Rune_A_M_PhyDef:
                spriteName = "Icon_Rune_Rectangle_02"; break;
            case ItemType.Rune_A_R_PhyDef:
                spriteName = "Icon_Rune_Rectangle_03"; break;
            case ItemType.Rune_A_E_PhyDef:
                spriteName = "Icon_Rune_Rectangle_04"; break;
            case ItemType.Rune_A_N_MagicDef:
                spriteName = "Icon_Rune_Rectangle_01"; break;
            case ItemType.Rune_A_M_MagicDef:
                spriteName = "Icon_Rune_Rectangle_02"; break;
            case ItemType.Rune_A_R_MagicDef:
                spriteName = "Icon_Rune_Rectangle_03"; break;
            case ItemType.Rune_A_E_MagicDef:
                spriteName = "Icon_Rune_Rectangle_04"; break;
            case ItemType.Rune_A_N_MaxHp:
                spriteName = "Icon_Rune_Rectangle_01"; break;
            case ItemType.Rune_A_M_MaxHp:
                spriteName = "Icon_Rune_Rectangle_02"; break;
            case ItemType.Rune_A_R_MaxHp:
                spriteName = "Icon_Rune_Rectangle_03"; break;
            case ItemType.Rune_A_E_MaxHp:
                spriteName = "Icon_Rune_Rectangle_04"; break;
            case ItemType.Rune_A_N_Critical:
                spriteName = "Icon_Rune_Rectangle_01"; break;
            case ItemType.Rune_A_M_Critical:
                spriteName = "Icon_Rune_Rectangle_02"; break;
            case ItemType.Rune_A_R_Critical:
                spriteName = "Icon_Rune_Rectangle_03"; break;
            case ItemType.Rune_A_E_Critical:
                spriteName = "Icon_Rune_Rectangle_04"; break;
            case ItemType.Rune_A_N_Accuracy:
                spriteName = "Icon_Rune_Rectangle_01"; break;
            case ItemType.Rune_A_M_Accuracy:
                spriteName = "Icon_Rune_Rectangle_02"; break;
            case ItemType.Rune_A_R_Accuracy:
                spriteName = "Icon_Rune_Rectangle_03"; break;
            case ItemType.Rune_A_E_Accuracy:
                spriteName = "Icon_Rune_Rectangle_04"; break;
            case ItemType.Rune_A_N_StateDef:
                spriteName = "Icon_Rune_Rectangle_01"; break;
            case ItemType.Rune_A_M_StateDef:
                spriteName = "Icon_Rune_Rectangle_02"; break;
            case ItemType.Rune_A_R_StateDef:
                spriteName = "Icon_Rune_Rectangle_03"; break;
            case ItemType.Rune_A_E_StateDef:
                spriteName = "Icon_Rune_Rectangle_04"; break;
            // The B group repeats the A layout with triangle sprites.
            case ItemType.Rune_B_N_MeleeAttack:
                spriteName = "Icon_Rune_Triangle_01"; break;
            case ItemType.Rune_B_M_MeleeAttack:
                spriteName = "Icon_Rune_Triangle_02"; break;
            case ItemType.Rune_B_R_MeleeAttack:
                spriteName = "Icon_Rune_Triangle_03"; break;
            case ItemType.Rune_B_E_MeleeAttack:
                spriteName = "Icon_Rune_Triangle_04"; break;
            case ItemType.Rune_B_N_RangeAttack:
                spriteName = "Icon_Rune_Triangle_01"; break;
            case ItemType.Rune_B_M_RangeAttack:
                spriteName = "Icon_Rune_Triangle_02"; break;
            case ItemType.Rune_B_R_RangeAttack:
                spriteName = "Icon_Rune_Triangle_03"; break;
            case ItemType.Rune_B_E_RangeAttack:
                spriteName = "Icon_Rune_Triangle_04"; break;
            case ItemType.Rune_B_N_MagicAttack:
                spriteName = "Icon_Rune_Triangle_01"; break;
            case ItemType.Rune_B_M_MagicAttack:
                spriteName = "Icon_Rune_Triangle_02"; break;
            case ItemType.Rune_B_R_MagicAttack:
                spriteName = "Icon_Rune_Triangle_03"; break;
            case ItemType.Rune_B_E_MagicAttack:
                spriteName = "Icon_Rune_Triangle_04"; break;
            case ItemType.Rune_B_N_Heal:
                spriteName = "Icon_Rune_Triangle_01"; break;
            case ItemType.Rune_B_M_Heal:
                spriteName = "Icon_Rune_Triangle_02"; break;
            case ItemType.Rune_B_R_Heal:
                spriteName = "Icon_Rune_Triangle_03"; break;
            case ItemType.Rune_B_E_Heal:
                spriteName = "Icon_Rune_Triangle_04"; break;
            case ItemType.Rune_B_N_PhyDef:
                spriteName = "Icon_Rune_Triangle_01"; break;
            case ItemType.Rune_B_M_PhyDef:
                spriteName = "Icon_Rune_Triangle_02"; break;
            case ItemType.Rune_B_R_PhyDef:
                spriteName = "Icon_Rune_Triangle_03"; break;
            case ItemType.Rune_B_E_PhyDef:
                spriteName = "Icon_Rune_Triangle_04"; break;
            case ItemType.Rune_B_N_MagicDef:
                spriteName = "Icon_Rune_Triangle_01"; break;
            case ItemType.Rune_B_M_MagicDef:
                spriteName = "Icon_Rune_Triangle_02"; break;
            case ItemType.Rune_B_R_MagicDef:
                spriteName = "Icon_Rune_Triangle_03"; break;
            case ItemType.Rune_B_E_MagicDef:
                spriteName = "Icon_Rune_Triangle_04"; break;
            case ItemType.Rune_B_N_MaxHp:
                spriteName = "Icon_Rune_Triangle_01"; break;
            case ItemType.Rune_B_M_MaxHp:
                spriteName = "Icon_Rune_Triangle_02"; break;
            case ItemType.Rune_B_R_MaxHp:
                spriteName = "Icon_Rune_Triangle_03"; break;
            case ItemType.Rune_B_E_MaxHp:
                spriteName = "Icon_Rune_Triangle_04"; break;
            case ItemType.Rune_B_N_Critical:
                spriteName = "Icon_Rune_Triangle_01"; break;
            case ItemType.Rune_B_M_Critical:
                spriteName = "Icon_Rune_Triangle_02"; break;
            case ItemType.Rune_B_R_Critical:
                spriteName = "Icon_Rune_Triangle_03"; break;
            case ItemType.Rune_B_E_Critical:
                spriteName = "Icon_Rune_Triangle_04"; break;
            case ItemType.Rune_B_N_Accuracy:
                spriteName = "Icon_Rune_Triangle_01"; break;
            case ItemType.Rune_B_M_Accuracy:
                spriteName = "Icon_Rune_Triangle_02"; break;
            case ItemType.Rune_B_R_Accuracy:
                spriteName = "Icon_Rune_Triangle_03"; break;
            case ItemType.Rune_B_E_Accuracy:
                spriteName = "Icon_Rune_Triangle_04"; break;
            case ItemType.Rune_B_N_StateDef:
                spriteName = "Icon_Rune_Triangle_01"; break;
            case ItemType.Rune_B_M_StateDef:
                spriteName = "Icon_Rune_Triangle_02"; break;
            case ItemType.Rune_B_R_StateDef:
                spriteName = "Icon_Rune_Triangle_03"; break;
            case ItemType.Rune_B_E_StateDef:
                spriteName = "Icon_Rune_Triangle_04"; break;
            // The C group repeats the layout with circle sprites.
            case ItemType.Rune_C_N_MeleeAttack:
                spriteName = "Icon_Rune_Circle_01"; break;
            case ItemType.Rune_C_M_MeleeAttack:
                spriteName = "Icon_Rune_Circle_02"; break;
            case ItemType.Rune_C_R_MeleeAttack:
                spriteName = "Icon_Rune_Circle_03"; break;
            case ItemType.Rune_C_E_MeleeAttack:
                spriteName = "Icon_Rune_Circle_04"; break;
            case ItemType.Rune_C_N_RangeAttack:
                spriteName = "Icon_Rune_Circle_01"; break;
            case ItemType.Rune_C_M_RangeAttack:
                spriteName = "Icon_Rune_Circle_02"; break;
            case ItemType.Rune_C_R_RangeAttack:
                spriteName = "Icon_Rune_Circle_03"; break;
            case ItemType.Rune_C_E_RangeAttack:
                spriteName = "Icon_Rune_Circle_04"; break;
            case ItemType.Rune_C_N_MagicAttack:
                spriteName = "Icon_Rune_Circle_01"; break;
            case ItemType.Rune_C_M_MagicAttack:
                spriteName = "Icon_Rune_Circle_02"; break;
            case ItemType.Rune_C_R_MagicAttack:
                spriteName = "Icon_Rune_Circle_03"; break;
            case ItemType.Rune_C_E_MagicAttack:
                spriteName = "Icon_Rune_Circle_04"; break;
            case ItemType.Rune_C_N_Heal:
                spriteName = "Icon_Rune_Circle_01"; break;
            case ItemType.Rune_C_M_Heal:
                spriteName = "Icon_Rune_Circle_02"; break;
            case ItemType.Rune_C_R_Heal:
                spriteName = "Icon_Rune_Circle_03"; break;
            case ItemType.Rune_C_E_Heal:
                spriteName = "Icon_Rune_Circle_04"; break;
            case ItemType.Rune_C_N_PhyDef:
                spriteName = "Icon_Rune_Circle_01"; break;
            case ItemType.Rune_C_M_PhyDef:
                spriteName = "Icon_Rune_Circle_02"; break;
            case ItemType.Rune_C_R_PhyDef:
                spriteName = "Icon_Rune_Circle_03"; break;
            case ItemType.Rune_C_E_PhyDef:
                spriteName = "Icon_Rune_Circle_04"; break;
            case ItemType.Rune_C_N_MagicDef:
                spriteName = "Icon_Rune_Circle_01"; break;
            case ItemType.Rune_C_M_MagicDef:
                spriteName = "Icon_Rune_Circle_02"; break;
            case ItemType.Rune_C_R_MagicDef:
                spriteName = "Icon_Rune_Circle_03"; break;
            case ItemType.Rune_C_E_MagicDef:
                spriteName = "Icon_Rune_Circle_04"; break;
            case ItemType.Rune_C_N_MaxHp:
                spriteName = "Icon_Rune_Circle_01"; break;
            case ItemType.Rune_C_M_MaxHp:
                spriteName = "Icon_Rune_Circle_02"; break;
            case ItemType.Rune_C_R_MaxHp:
                spriteName = "Icon_Rune_Circle_03"; break;
            case ItemType.Rune_C_E_MaxHp:
                spriteName = "Icon_Rune_Circle_04"; break;
            case ItemType.Rune_C_N_Critical:
                spriteName = "Icon_Rune_Circle_01"; break;
            case ItemType.Rune_C_M_Critical:
                spriteName = "Icon_Rune_Circle_02"; break;
            case ItemType.Rune_C_R_Critical:
                spriteName = "Icon_Rune_Circle_03"; break;
            case ItemType.Rune_C_E_Critical:
                spriteName = "Icon_Rune_Circle_04"; break;
            case ItemType.Rune_C_N_Accuracy:
                spriteName = "Icon_Rune_Circle_01"; break;
            case ItemType.Rune_C_M_Accuracy:
                spriteName = "Icon_Rune_Circle_02"; break;
            case ItemType.Rune_C_R_Accuracy:
                spriteName = "Icon_Rune_Circle_03"; break;
            case ItemType.Rune_C_E_Accuracy:
                spriteName = "Icon_Rune_Circle_04"; break;
            case ItemType.Rune_C_N_StateDef:
                spriteName = "Icon_Rune_Circle_01"; break;
            case ItemType.Rune_C_M_StateDef:
                spriteName = "Icon_Rune_Circle_02"; break;
            case ItemType.Rune_C_R_StateDef:
                spriteName = "Icon_Rune_Circle_03"; break;
            case ItemType.Rune_C_E_StateDef:
                spriteName = "Icon_Rune_Circle_04"; break;
        }
        return spriteName;
    }

    /// <summary>
    /// Shows a rune on the separate runeIcon sprite and hides both port and icon. Set relies on
    /// this, since its earlier activation of icon is undone here.
    /// </summary>
    public void SetRuneIcon(int itemType)
    {
        //non use port sprite
        if (port != null)
            port.gameObject.SetActive(false);

        if (icon != null)
            icon.gameObject.SetActive(false);

        // The rune sprite is created only once and then reused. Later calls change only its sprite
        // name, so the size set up on the first call is kept for every later rune.
        if (runeIcon == null)
        {
            // The new GameObject sits under icon's parent at icon's local position, so it takes
            // icon's place in the layout. It also copies icon's atlas and layer, which means icon
            // must be assigned before the first rune is shown.
            GameObject runeObj = new GameObject("rune");
            runeIcon = runeObj.AddComponent<UISprite>();
            runeIcon.atlas = icon.atlas;
            // Depth 5 is a fixed value here, not derived from icon's depth.
            runeIcon.depth = 5;
            runeIcon.spriteName = GetRuneIconSpriteName(itemType);
            runeIcon.gameObject.layer = icon.gameObject.layer;
            runeObj.transform.parent = icon.transform.parent;
            runeObj.transform.localPosition = icon.transform.localPosition;
            // MakePixelPerfect sizes the sprite from its atlas entry first. The 0.6 factor is
            // applied afterwards, so the rune ends at 60% of whatever scale that call leaves.
            // Swapping these two steps would lose the reduction.
            runeIcon.MakePixelPerfect();
            runeObj.transform.localScale *= 0.6f;
        }
        else
        {
            runeIcon.spriteName = GetRuneIconSpriteName(itemType);
        }

        // Activated on both paths, because SetIcon, SetSoulstoneIcon or an earlier hide may have
        // turned the rune off.
        runeIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows plain item art on icon and hides the portrait and rune sprites. It does not activate
    /// icon itself. Set does that before calling, so a direct caller that follows a rune or
    /// portrait display must activate icon first.
    /// </summary>
    public void SetIcon(ItemIconType iconType)
    {
        if (port != null)
            port.gameObject.SetActive(false);
        if (runeIcon != null)
            runeIcon.gameObject.SetActive(false);

        string imageName = GetIconSpriteName(iconType);
        icon.spriteName = imageName;
    }
    /// <summary>
    /// Maps an icon type to a sprite name. Values with no case, and the six Box* types, return an
    /// empty string.
    /// </summary>
    public static string GetIconSpriteName(ItemIconType iconType)
    {
        string strOut = string.Empty;

        switch (iconType)
        {
            case ItemIconType.Bible:
                strOut = "Item_Equip_Bible";
                break;
            case ItemIconType.Bow:
                strOut = "Item_Equip_Bow";
                break;
            case ItemIconType.Gun:
                strOut = "Item_Equip_Gun";
                break;
            case ItemIconType.HeavyArmor:
                strOut = "Item_Equip_HeavyArmor";
                break;
            case ItemIconType.LightArmor:
                strOut = "Item_Equip_LightArmor";
                break;
            case ItemIconType.Jacket:
                strOut = "Item_Equip_Jacket";
                break;
            case ItemIconType.Mace:
                strOut = "Item_Equip_Mace";
                break;
            case ItemIconType.Marble:
                strOut = "Item_Equip_Marble";
                break;
            case ItemIconType.Necklace:
                strOut = "Item_Equip_Necklace";
                break;
            case ItemIconType.Ring:
                strOut = "Item_Equip_Ring";
                break;
            case ItemIconType.Robe:
                strOut = "Item_Equip_Robe";
                break;
            case ItemIconType.Claw:
                strOut = "Item_Equip_Claw";
                break;
            // Some sprite names differ from their enum names, such as Lance for Spear and Gloves
            // for Glove. The blueprint cases below do the same, with Accessory for Ring, Staff for
            // Wand and Base for Group.
            case ItemIconType.Spear:
                strOut = "Item_Equip_Lance";
                break;
            case ItemIconType.Glove:
                strOut = "Item_Equip_Gloves";
                break;
            case ItemIconType.Sword:
                strOut = "Item_Equip_Sword";
                break;
            case ItemIconType.Wand:
                strOut = "Item_Equip_Wand";
                break;
            case ItemIconType.Stick:
                strOut = "Item_Equip_Stick";
                break;
            case ItemIconType.Shield:
                strOut = "Item_Equip_Shield";
                break;
            case ItemIconType.FocusStone:
                strOut = "Item_Equip_StoneFocus";
                break;
            case ItemIconType.HealStone:
                strOut = "Item_Equip_StoneHeal";
                break;
            case ItemIconType.LuckStone:
                strOut = "Item_Equip_StoneLuck";
                break;
            case ItemIconType.PowerStone:
                strOut = "Item_Equip_StonePower";
                break;
            case ItemIconType.ShieldStone:
                strOut = "Item_Equip_StoneShield";
                break;
            case ItemIconType.SpellStone:
                strOut = "Item_Equip_StoneSpell";
                break;
            // Material sprites of the Bone, Herb, Ore, Diamond, Gold, Mithril, Silver and Wood
            // groups put an underscore before the number. The element materials further down do
            // not.
            case ItemIconType.Material_Bone1:
                strOut = "Item_Material_Bone_1";
                break;
            case ItemIconType.Material_Bone2:
                strOut = "Item_Material_Bone_2";
                break;
            case ItemIconType.Material_Bone3:
                strOut = "Item_Material_Bone_3";
                break;
            case ItemIconType.Material_Herb1:
                strOut = "Item_Material_Herb_1";
                break;
            case ItemIconType.Material_Herb2:
                strOut = "Item_Material_Herb_2";
                break;
            case ItemIconType.Material_Herb3:
                strOut = "Item_Material_Herb_3";
                break;
            case ItemIconType.Material_Ore1:
                strOut = "Item_Material_Ore_1";
                break;
            case ItemIconType.Material_Ore2:
                strOut = "Item_Material_Ore_2";
                break;
            case ItemIconType.Material_Ore3:
                strOut = "Item_Material_Ore_3";
                break;
            case ItemIconType.Material_Ore4:
                strOut = "Item_Material_Ore_4";
                break;
            case ItemIconType.Material_Ore5:
                strOut = "Item_Material_Ore_5";
                break;

            case ItemIconType.Material_Diamond1:
                strOut = "Item_Material_Diamond_1";
                break;
            case ItemIconType.Material_Gold1:
                strOut = "Item_Material_Gold_1";
                break;
            case ItemIconType.Material_Mithril1:
                strOut = "Item_Material_Mithril_1";
                break;
            case ItemIconType.Material_Silver1:
                strOut = "Item_Material_Silver_1";
                break;
            case ItemIconType.Material_Wood1:
                strOut = "Item_Material_Wood_1";
                break;
            case ItemIconType.Material_Fire1:
                strOut = "Item_Material_Fire1";
                break;
            case ItemIconType.Material_Fire2:
                strOut = "Item_Material_Fire2";
                break;
            case ItemIconType.Material_Fire3:
                strOut = "Item_Material_Fire3";
                break;
            case ItemIconType.Material_Ice1:
                strOut = "Item_Material_Ice1";
                break;
            case ItemIconType.Material_Ice2:
                strOut = "Item_Material_Ice2";
                break;
            case ItemIconType.Material_Ice3:
                strOut = "Item_Material_Ice3";
                break;
            case ItemIconType.Material_Lightning1:
                strOut = "Item_Material_Lightning1";
                break;
            case ItemIconType.Material_Lightning2:
                strOut = "Item_Material_Lightning2";
                break;
            case ItemIconType.Material_Lightning3:
                strOut = "Item_Material_Lightning3";
                break;
            case ItemIconType.Material_Poison1:
                strOut = "Item_Material_Poison1";
                break;
            case ItemIconType.Material_Poison2:
                strOut = "Item_Material_Poison2";
                break;
            case ItemIconType.Material_Poison3:
                strOut = "Item_Material_Poison3";
                break;
            case ItemIconType.Material_Holy1:
                strOut = "Item_Material_Holy1";
                break;
            case ItemIconType.Material_Holy2:
                strOut = "Item_Material_Holy2";
                break;
            case ItemIconType.Material_Holy3:
                strOut = "Item_Material_Holy3";
                break;
            case ItemIconType.Material_Dark1:
                strOut = "Item_Material_Dark1";
                break;
            case ItemIconType.Material_Dark2:
                strOut = "Item_Material_Dark2";
                break;
            case ItemIconType.Material_Dark3:
                strOut = "Item_Material_Dark3";
                break;
            case ItemIconType.BluePrint_Bible:
                strOut = "Item_Design_Bible";
                break;
            case ItemIconType.BluePrint_Bow:
                strOut = "Item_Design_Bow";
                break;
            case ItemIconType.BluePrint_Gun:
                strOut = "Item_Design_Gun";
                break;
            case ItemIconType.BluePrint_HeavyArmor:
                strOut = "Item_Design_HeavyArmor";
                break;
            case ItemIconType.BluePrint_LightArmor:
                strOut = "Item_Design_LightArmor";
                break;
            case ItemIconType.BluePrint_Jacket:
                strOut = "Item_Design_Jacket";
                break;
            case ItemIconType.BluePrint_Mace:
                strOut = "Item_Design_Mace";
                break;
            case ItemIconType.BluePrint_Marble:
                strOut = "Item_Design_Marble";
                break;
            case ItemIconType.BluePrint_Necklace:
                strOut = "Item_Design_Necklace";
                break;
            case ItemIconType.BluePrint_Ring:
                strOut = "Item_Design_Accessory";
                break;
            case ItemIconType.BluePrint_Robe:
                strOut = "Item_Design_Robe";
                break;
            case ItemIconType.BluePrint_Sword:
                strOut = "Item_Design_Sword";
                break;
            case ItemIconType.BluePrint_Wand:
                strOut = "Item_Design_Staff";
                break;
            case ItemIconType.BluePrint_Claw:
                strOut = "Item_Design_Claw";
                break;
            case ItemIconType.BluePrint_Spear:
                strOut = "Item_Design_Lance";
                break;
            case ItemIconType.BluePrint_Glove:
                strOut = "Item_Design_Gloves";
                break;
            // BluePrint_Group gives the same "Item_Design_Base" name that GetItemSpriteName
            // returns directly for blueprint groups.
            case ItemIconType.BluePrint_Group:
                strOut = "Item_Design_Base";
                break;
            case ItemIconType.BluePrint_Stick:
                strOut = "Item_Design_Stick";
                break;
            case ItemIconType.BluePrint_Shield:
                strOut = "Item_Design_Shield";
                break;
            case ItemIconType.ExpPotion_N:
                strOut = "Item_LevelUp_1";
                break;
            case ItemIconType.ExpPotion_M:
                strOut = "Item_LevelUp_2";
                break;
            case ItemIconType.ExpPotion_E:
                strOut = "Item_LevelUp_3";
                break;
            case ItemIconType.ExpPotion_R:
                strOut = "Item_LevelUp_4";
                break;
            // All six box icon types give an empty string, the same result as a value with no
            // case.
            case ItemIconType.BoxItem:
                strOut = string.Empty;
                break;
            case ItemIconType.BoxMonster:
                strOut = string.Empty;
                break;
            case ItemIconType.BoxEnergy:
                strOut = string.Empty;
                break;
            case ItemIconType.BoxGold:
                strOut = string.Empty;
                break;
            case ItemIconType.BoxCrystal:
                strOut = string.Empty;
                break;
            case ItemIconType.BoxHonorPoint:
                strOut = string.Empty;
                break;
        }
        return strOut;
    }

    /// <summary>
    /// Returns the sprite name Set would put on the main art for itemType, without touching any
    /// widget or choosing a grade frame. It tests the types in the same order as Set, so keep the
    /// two in step when adding a category.
    /// </summary>
    public static string GetItemSpriteName(int itemType)
    {
        string spriteName = string.Empty;
        if (itemType == -1)
        {
            // -1 gives the empty-slot sprite name, matching SetEmptyIcon.
            spriteName =  "Common_IconSlot";
        }
        else if (ItemTypeUtil.isRune(itemType))
        {
            spriteName = GetRuneIconSpriteName(itemType);
        }
        else if (ItemTypeUtil.isSoulStone(itemType) || ItemTypeUtil.isMonsterItem(itemType))
        {
            // Soulstones and monster items may return a portrait sprite name rather than item art,
            // matching what SetSoulstoneIcon would show on port.
            spriteName = GetSoulstoneIcon(itemType);
        }
        else if (ItemTypeUtil.isBlueprintGroup(itemType))
        {
            spriteName = "Item_Design_Base";
        }
        else
        {
            // As in Set, the item info is built only for its iconType. A null result gives the
            // empty-slot sprite name.
            var itemInfo = BalanceManager.getItemTable().createItemInfo(-1, itemType, 1);
            if (itemInfo != null)
                spriteName = GetIconSpriteName((ItemIconType)itemInfo.iconType);
            else
                spriteName = "Common_IconSlot";
        }

        return spriteName;
    }
}
