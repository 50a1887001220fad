/*
 * Reports its configured sort type as an int through onSelected.
 */
using UnityEngine;

public class MonsterCollectionSortItem : MonsterCollectionFilterBase {
    public MonsterSortWidget.SortType SortType;

    public override void Apply() {
        onSelected((int)SortType);
    }
}
