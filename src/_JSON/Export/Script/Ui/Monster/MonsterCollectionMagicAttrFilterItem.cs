/*
 * Reports its configured magic attribute, as an int, through the base onSelected callback.
 */
using UnityEngine;

public class MonsterCollectionMagicAttrFilterItem : MonsterCollectionFilterBase {
    public Core.MagicAttrEnumType MagicAttrType;

    public override void Apply() {
        onSelected((int)MagicAttrType);
    }
}
