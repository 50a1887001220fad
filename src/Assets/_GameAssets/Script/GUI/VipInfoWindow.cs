/*
 * Opens a scrollable list of VIP levels. Show loads the prefab, attaches it to the camera, records
 * it as ActiveWindow and calls Init. Init adds one row per level, from 1 up to the table's
 * maximum, and repositions the grid; an optional PopUpHelper then repositions the window. Close
 * resets active scroll panels, clears ActiveWindow and destroys the object.
 */
using UnityEngine;
using Core;

public class VipInfoWindow : MonoBehaviour
{
    public static VipInfoWindow ActiveWindow;
    
    public GameObject infoPrefab;
    public UIGrid infoGrid;
    
    public static void Show()
    {
        var path = "Ui/_Prefab/Shop/VIPInfoWindow_Prefab";
        GameObject windowObj = ResourceManager.LoadByPath(path);
        
        VipInfoWindow window = windowObj.GetComponent<VipInfoWindow>();
        UIUtil.AttachToCamera(windowObj);
        windowObj.transform.localPosition = Vector3.zero;
        windowObj.transform.localScale = Vector3.one;
        
        ActiveWindow = window;
        window.Init();
        
        UIUtil.AttachToCamera(windowObj);
        
        PopUpHelper helper = window.GetComponent<PopUpHelper>();
        if (helper != null)
        {
            helper.Reposition(null);
        }
    }
    
    private void Init()
    {
        VipExpTableInfo vipInfo = Core.BalanceManager.getTeamParameter().vipExpTableInfo;
        // Levels are 1-based, so a maximum of 0 creates no rows.
        int maxLevel = vipInfo.getMaxLevel();
        for (int level = 1; level <= maxLevel; level++) {
            GameObject itemObj = Instantiate(this.infoPrefab) as GameObject;
            VipInfoItem item = itemObj.GetComponent<VipInfoItem>();
            item.Init(level);
            // Zero-padded names such as "Lv05" and "Lv12" stay in level order when compared as
            // text.
            itemObj.name = string.Format("Lv{0:00}", level);
            itemObj.transform.parent = infoGrid.transform;
            itemObj.transform.localPosition = new Vector3(0, 0, -10);
            itemObj.transform.localScale = Vector3.one;
        }
        infoGrid.Reposition();
    }
    
    private void Close()
    {
        UIDraggablePanel[] panels = this.GetComponentsInChildren<UIDraggablePanel>(true);
        foreach (UIDraggablePanel panel in panels)
        {
            if (panel.gameObject.activeInHierarchy)
            {
                panel.ResetPosition();
            }
        }
        
        ActiveWindow = null;
        
        Destroy(this.gameObject);
    }
}
