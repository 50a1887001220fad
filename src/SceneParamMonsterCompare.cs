/*
 * Parameter carrying the uid of a monster to compare.
 */
using UnityEngine;

public class MonsterCompareSceneParams : SceneParam
{
    public string monsterUid;
}
