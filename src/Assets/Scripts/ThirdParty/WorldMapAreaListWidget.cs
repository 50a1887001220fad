/*
 * Each time it is enabled, it collects the selectable areas of the current type, sorts them by
 * ascending id and pages them five to a page. Each page item is a prefab chosen by area kind and
 * filled by WorldMapAreaListItemWidget. Selecting a row moves the map to that area and hides the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldMapAreaListWidget : PageControl
{
    public GameObject listItemPrefab;
    public GameObject listItemPrefabSpecial;
    public GameObject listItemPrefabEvent;
    private List<WorldMapWidget> _areas;

    public void OnEnable()
    {
        _areas = new List<WorldMapWidget>();
        foreach (WorldMapWidget area in WorldMapScene.Instance.SelectableAreas)
        {
            if (area.Type == WorldMapScene.Instance.CurrentAreaType)
                _areas.Add(area);
        }

        // Subtracting the ids sorts in ascending order, e.g. area 3 before area 7.
        _areas.Sort((a, b) => { return a.AreaId - b.AreaId; });

        RefreshPage(_areas.Count, 5, true);
    }

	private void Select(GameObject obj)
	{
        int areaId = obj.GetComponent<WorldMapAreaListItemWidget>().Area.AreaId;
		WorldMapScene.Instance.MoveToArea(areaId);

        WorldMapScene.Instance.HideAreaList();
	}
	
    protected override GameObject CreatePageItem(int listIndex, int itemIndex)
    {
        WorldMapWidget area = _areas[itemIndex];

        GameObject prefab = listItemPrefab;
        // The event prefab wins over the special one when both flags are set.
        if (area.IsEventArea)
        {
            prefab = listItemPrefabEvent;
        }
        else if (area.IsSpecialArea)
        {
            prefab = listItemPrefabSpecial;
        }

        GameObject obj = Instantiate(prefab) as GameObject;
        obj.GetComponent<WorldMapAreaListItemWidget>().Set(itemIndex, area);
        obj.name = string.Format("[{0}]", itemIndex);
        return obj;
    }
}
