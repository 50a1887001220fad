/*
 * Plays a click sound and asks onSort to sort by this column's attribute; onSort must be set
 * before any click.
 */
using UnityEngine;

public class MonsterTableSorter : MonoBehaviour 
{
    public string attribute;

    public DelegateSort onSort;

    void OnClick()
    {
        UISoundPack.Instance.PlaySound(UISoundType.ClickTabDetail);

        onSort(attribute);
    }
}
