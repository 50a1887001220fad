/*
 * Tells the player how to get an item they lack. They can mark the world-map stages that drop it
 * and jump to the map, or open the special store. Blueprints use a different prefab from other
 * items.
 */
using UnityEngine;
using Core;
using LitJson;

public class ItemContextWindow : MonoBehaviour
{
    public delegate void ItemContextWindowCallback();

    private static ItemContextWindow instance;
    public static ItemContextWindow Instance { get { return instance; } }

    public UILabel labelMessage;

    private int _itemType;

    public static void Show(int itemType)
    {
        var path = "Ui/_Prefab/PopUpWindow/Notice_ItemBuyorLocation_Prefab";
        if (ItemTypeUtil.isBlueprint(itemType)) {
            path = "Ui/_Prefab/PopUpWindow/Notice_DesignBuyorLocation_Prefab";
        }
        GameObject go = ResourceManager.LoadByPath(path);
        ItemContextWindow window = go.GetComponent<ItemContextWindow>();
        UIUtil.AttachToCamera(go);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        window.ShowWindow(itemType);
    }

    void ShowWindow(int itemType)
    {
        // The item type is stored so that MarkStage can use it after the window has been closed.
        instance = this;

        _itemType = itemType;

        string msg = string.Format( Localizer.LT("code.reqitemwidget.cs.3"), ItemDescTool.BuildName(_itemType, 1, true) );
        labelMessage.text = msg;
    }

    private void MarkStage()
    {
        // Close runs first, but Unity destroys the object only at the end of the frame, so
        // _itemType can still be read below.
        Close();
        SceneParam.Instance<WorldMapSceneParam>().ClearMarkedStages();
        SceneParam.Instance<WorldMapSceneParam>().MarkStage(WorldMapSceneParam.MarkerType.Item, _itemType);
        // An empty marked list means no stage drops the item, so an error notice is shown and the
        // scene is not changed.
        if (SceneParam.Instance<WorldMapSceneParam>().MarkedStageIds.Count == 0)
        {
            NoticeWindow.Show(Localizer.LT("code.itemcontextwindow.cs.1"), NoticeWindow.NoticeType.Error);
        }
        else
        {
            // Returns to an existing world map in the scene history if there is one, otherwise
            // loads a fresh one.
            if( SceneLoader.Instance.CheckPrevScenes(SceneType.WorldMap) ) {
                SceneLoader.Instance.BackToPrev(SceneType.WorldMap);
            }
            else {
                SceneLoader.Instance.Load(SceneType.WorldMap);
            }

            // Resets the saved world-map cursor level index to -1 and saves it.
            LocalSaveData.WorldMapCursor.LevelIdx = -1;
            LocalSaveData.SaveWorldMapCursor();
        }
    }

    private void GoToMaterialShop()
    {
        Close();
        // The store is opened with an empty close callback.
        SpecialStoreWindow.Show(SpecialStoreWindow.Mode.Special, () =>
        {
        });
    }

    private void GoToBlueprintShop()
    {
    }

    public void Close()
    {
        instance = null;
        Destroy(this.gameObject);
    }
}
