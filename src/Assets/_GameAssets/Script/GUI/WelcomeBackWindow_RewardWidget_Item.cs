/*
 * Fills a reward row for an item: its icon, its name, a count shown only for stackable types, and
 * a description built from the item type and random seed.
 */
using UnityEngine;
using Core;

public class RewardWidget_Item : MonoBehaviour
{
    public ItemIconWidget icon;
    public UILabel labelName;
    public UILabel labelAmount;
    public UILabel labelDesc;
    
    public void Set(int itemType, int itemNum, int randSeed)
    {
        this.icon.Set(itemType);
        this.labelName.text = ItemDescTool.BuildName(itemType);
        // For non-stackable items the count label is hidden entirely.
        if (ItemTypeUtil.isStackable(itemType))
        {
            this.labelAmount.gameObject.SetActive(true);
            this.labelAmount.text = itemNum.ToString();
        }
        else
        {
            this.labelAmount.gameObject.SetActive(false);
        }
        this.labelDesc.text = ItemDescTool.BuildDesc(randSeed, itemType, 1, null);
    }
}
