/*
 * Reveals treasure-box rewards in a window one item at a time and hands control back to the caller
 * when the player closes it or asks for another try. Show loads the window prefab, attaches it to
 * the UI camera and starts the reveal, which blocks UI input until every item has appeared. Each
 * reward becomes a radio-style checkbox item in the single-item grid or the multi-item grid, and
 * clicking an item shows its name and description. A static instance field points to the open
 * window from ShowWindow until Close or OneMoreTime destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;

public class TreasureBoxRewardWindow : MonoBehaviour
{
    public GameObject itemPrefab;
    public GameObject gridRoot;
    public UIGrid grid;
    
    public GameObject grid10Root;
    public UIGrid grid10;

	public UILabel labelOneMorePrice;
    public UILabel labelName;
    public UILabel labelDesc;

    /// <summary>
    /// Set in ShowWindow and cleared before the window is destroyed, so it is null while no window
    /// is open.
    /// </summary>
    private static TreasureBoxRewardWindow instance = null;
    List<TreasureBoxScene.RewardInfo> _rewards;
    TreasureBoxRewardWindowCallback _callback;

    public static TreasureBoxRewardWindow Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// oneMorePrice appears negated on the retry label, and callback receives false on Close and
    /// true on OneMoreTime.
    /// </summary>
    public static TreasureBoxRewardWindow Show(List<TreasureBoxScene.RewardInfo> rewards, int oneMorePrice, TreasureBoxRewardWindowCallback callback)
    {
		GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/TreasureBox/TreasureBoxWindow_Prefab");
        TreasureBoxRewardWindow obj = go.GetComponent<TreasureBoxRewardWindow>();

        UIUtil.AttachToCamera(go);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        obj.ShowWindow(rewards, oneMorePrice, callback);

        return obj;
    }

    void ShowWindow(List<TreasureBoxScene.RewardInfo> rewards, int oneMorePrice, TreasureBoxRewardWindowCallback callback)
    {
        _rewards = rewards;
        _callback = callback;

		// A price of 300 shows as "-300".
		labelOneMorePrice.text = (-oneMorePrice).ToString();

        InvalidateDesc(null);

        // UI input stays blocked from here until the last reward has been revealed at the end of
        // Advance.
        instance = this;

        UIBlocker.Block();
        StartCoroutine(Advance());

        UISoundPack.Instance.PlaySound(UISoundType.Reward);
    }

    /// <summary>
    /// After a 0.3 s delay, adds one item every 0.3 s, so ten rewards keep the UI blocked for about
    /// 3.3 s.
    /// </summary>
    IEnumerator Advance()
    {
        yield return new WaitForSeconds(0.3f);

        // One reward uses the single grid, and any other count uses the multi-item grid; ShowDesc
        // makes the same choice.
        UIGrid targetGrid = (_rewards.Count == 1) ? grid : grid10;

        for (int i = 0; i < _rewards.Count; ++i)
        {
            TreasureBoxScene.RewardInfo rewardInfo = _rewards[i];
            
            GameObject obj = Instantiate(itemPrefab) as GameObject;
            obj.transform.parent = targetGrid.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;

            // The items form a radio group under the grid, and each new item is checked as it
            // appears, so the newest one is selected.
            UICheckbox chk = obj.GetComponent<UICheckbox>();
            chk.optionCanBeNone = false;
            chk.radioButtonRoot = targetGrid.transform;
            chk.startsChecked = false;
            chk.isChecked = true;
            
            ItemWidget widget = obj.GetComponent<ItemWidget>();
			ItemSchema itemSchema = new ItemSchema();
			if ( rewardInfo.type == "item") {
				itemSchema.itemType = rewardInfo.value;
			} else if ( rewardInfo.type == "monster") {
				itemSchema.itemType = 1000000 + rewardInfo.value;
			}
			itemSchema.itemLevel = 1;
			itemSchema.randSeed = -1;
			itemSchema.numItems = rewardInfo.count;
			widget.SetItem(itemSchema, true);
            
            // Clicking an item sends ShowDesc to this window, which reads whichever checkbox is
            // now checked.
            UIButtonMessage message = obj.AddComponent<UIButtonMessage>();
            message.target = gameObject;
            message.functionName = "ShowDesc";
            // Called directly as well, so the description follows each newly revealed item.
            ShowDesc();

            targetGrid.repositionNow = true;
            
            // Each item scales down from 2x to normal size over 0.1 s as it appears.
            TweenScale tween = TweenScale.Begin(obj, 0.1f, Vector3.one);
            tween.from = new Vector3(2.0f, 2.0f, 2.0f);

            UISoundPack.Instance.PlaySound(UISoundType.FormationIconPut1, false, 0, 0.1f);
            
            yield return new WaitForSeconds(0.3f);
        }

        UIBlocker.Unblock();
    }

    /// <summary>
    /// Reports false to the caller, then clears the static instance and destroys the window.
    /// </summary>
    public void Close()
    {
        _callback(false);

        instance = null;
        DestroyObject(gameObject);
    }
    
    /// <summary>
    /// Uses the first checked checkbox in the active grid; if none is checked, the description
    /// labels are cleared.
    /// </summary>
    void ShowDesc()
    {
        UIGrid targetGrid = (_rewards.Count == 1) ? grid : grid10;

        ItemSchema targetItem = null;
        UICheckbox[] chks = targetGrid.GetComponentsInChildren<UICheckbox>();
        foreach (UICheckbox chk in chks)
        {
            if (chk.isChecked)
            {
                targetItem = chk.GetComponent<ItemWidget>().ItemInfo;
                break;
            }
        }

        InvalidateDesc(targetItem);
    }

    void InvalidateDesc(ItemSchema item)
    {
        if (item != null)
        {
			labelName.text = ItemDescTool.BuildName(item.itemType, item.itemLevel, true);
			labelDesc.text = ItemDescTool.BuildDesc(item.randSeed, item.itemType, item.itemLevel, null);
        }
        else
        {
            labelName.text = string.Empty;
            labelDesc.text = string.Empty;
        }
    }
    
	/// <summary>
	/// Same teardown as Close, but reports true to the caller.
	/// </summary>
	void OneMoreTime()
	{
	    _callback(true);

        instance = null;
        DestroyObject(gameObject);
	}
}
