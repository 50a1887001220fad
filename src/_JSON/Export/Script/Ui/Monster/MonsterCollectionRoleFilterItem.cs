/*
 * Reports its configured battle type as an int through onSelected.
 */
using UnityEngine;

public class MonsterCollectionRoleFilterItem : MonsterCollectionFilterBase {
    public Core.MonsterBattleType BattleType;

    public override void Apply() {
        onSelected((int)BattleType);
    }
}
