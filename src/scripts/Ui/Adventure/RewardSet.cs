using System.Collections.Generic;
using Core;

// 레벨 보상 목록 (같은 몬스터 종족, 같은 아이템은 한 번만).
public class RewardSet
{
    public List<MonsterUnitInfo> monsterRewards = new List<MonsterUnitInfo>();
    public List<ItemRewardInfo> itemRewards = new List<ItemRewardInfo>();

    public void Append(MonsterRouletteInfo monsters)
    {
        foreach (MonsterUnitInfo unit in monsters.units)
        {
            if (!monsterRewards.Exists(m => m.raceType == unit.raceType))
                monsterRewards.Add(unit);
        }
    }

    public void Append(List<ItemRewardInfo> items)
    {
        foreach (ItemRewardInfo item in items)
        {
            if (item.itemType != -1 && !itemRewards.Exists(i => i.itemType == item.itemType))
                itemRewards.Add(item);
        }
    }

    // 높은 등급의 몬스터, 번호가 큰(희귀한) 아이템 순서.
    public void Sort()
    {
        monsterRewards.Sort((a, b) => b.grade != a.grade ? b.grade.CompareTo(a.grade) : a.raceType.CompareTo(b.raceType));
        itemRewards.Sort((a, b) => b.itemType.CompareTo(a.itemType));
    }
}
