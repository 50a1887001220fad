/*
 * Popup that lists the stages where an item or monster drops. Show loads the prefab, attaches it
 * to the UI camera and calls ShowWindow. ShowWindow sets the title, asks the world map scene
 * parameters for stages holding that type id, clears the grid and adds one DropGuideItem per
 * stage.
 */
using System.Collections.Generic;
using UnityEngine;
using Core;

public class DropContextWindow : MonoBehaviour
{
    private static DropContextWindow instance;
    
    public static DropContextWindow Instance {
        get { return instance; }
    }

    public UILabel titleTxt;
    public UIGrid dropList;
    public GameObject itemPrefabs;
    DropItemType _dropType;
    int _typeID;
    
    public static void Show(DropItemType dropType, int itemType) 
    {
        GameObject obj = ResourceManager.LoadByPath("Ui/_Prefab/PopUpWindow/DropContextWindow");
        
        DropContextWindow w = obj.GetComponent<DropContextWindow>();
        
        UIUtil.AttachToCamera(obj);
        
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        
        w.ShowWindow(dropType, itemType);
    }
    
    void ShowWindow(DropItemType dropType, int itemType)
    {
        instance = this;

        _dropType = dropType;
        _typeID = itemType;

        // infos stays null for any dropType other than ITEM or MONSTER, so the loop below needs
        // one of those two.
        List<StageInfo> infos = null;
        if (dropType == DropItemType.ITEM) {
            titleTxt.text = "物品掉落位置";
            // The lookup is keyed by marker type plus the given type id, and the id is also passed
            // to each guide item.
            infos = SceneParam.Instance<WorldMapSceneParam>().FindContainStageInfos(WorldMapSceneParam.MarkerType.Item, _typeID);

        } else if (dropType == DropItemType.MONSTER) {
            titleTxt.text = "怪物掉落位置";
            infos = SceneParam.Instance<WorldMapSceneParam>().FindContainStageInfos(WorldMapSceneParam.MarkerType.Monster, _typeID);
        }

        // Old entries are removed first so that showing the window again does not duplicate rows.
        UnityHelper.DestroyAllChilds (dropList.gameObject);
        for (int i = 0; i < infos.Count; ++i) {
            GameObject obj = GameObject.Instantiate (itemPrefabs) as GameObject;
            obj.transform.parent = dropList.transform;
            obj.transform.localPosition = new Vector3 (0, 0, 0);
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = new Vector3(1, 1, 1);
            

            DropGuideItem guideItem = obj.GetComponent<DropGuideItem> ();
            guideItem.Set (infos [i], dropType, _typeID);
        }

        // The grid lays out the new children on its next update instead of immediately.
        dropList.repositionNow = true;
    }
    
    public void Close() 
    {
        instance = null;
        Destroy(gameObject);
    }
}
