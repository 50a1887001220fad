/*
 * Fills one collection ranking row from a CollectionRankSchema: rank number from _id, team name,
 * number of collected monsters and team portrait. It then rebuilds the row's monster grid with one
 * MonsterRankIcon per listed monster.
 */
using UnityEngine;

public class CollectionRankItem : MonoBehaviour
{
    public UILabel labelRank;
    public UISprite teamIcon;
    public UILabel labelNum;
    public UILabel labelName;
    public UIGrid monsterList;
    public GameObject rankIconPrefab;

    public void Set(CollectionRankSchema rankInfo)
    {
        labelRank.text = rankInfo._id.ToString();
        labelName.text = rankInfo.teamName;
        labelNum.text = rankInfo.collectMonsterNum.ToString();
        PortraitInfo PI = PortraitInfoDB.Instance.Find(rankInfo.avatarRaceType);
        // PortraitInfoDB.Find returning null for the avatar race falls back to the MercIcon_None
        // sprite.
        teamIcon.spriteName = (PI != null) ? PI.spriteName : "MercIcon_None";

        // Old icons are destroyed first so a reused row never keeps the previous team's monsters;
        // rankInfo.monsterList must be non-null here.
        UnityHelper.DestroyAllChilds(monsterList.gameObject);
        for (int i = 0; i < rankInfo.monsterList.Count; ++i)
        {
            GameObject item = GameObject.Instantiate(rankIconPrefab) as GameObject;
            // Assigning parent keeps the world pose, so local position, rotation and scale are
            // reset to sit at the grid origin with unit scale.
            item.transform.parent = monsterList.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector3.one;
            MonsterRankIcon monsterItem = item.GetComponent<MonsterRankIcon>();
            monsterItem.Set(rankInfo.monsterList[i]);
        }

    }
}
