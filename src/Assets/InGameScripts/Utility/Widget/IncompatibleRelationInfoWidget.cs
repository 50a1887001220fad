using UnityEngine;
using Core;

// 몬스터의 속성 상성 정보: 약한 속성, 강한 속성, 면역 속성
public class IncompatibleRelationInfoWidget : MonoBehaviour
{
    public UILabel LabelWeak;
    public UILabel LabelStrong;
    public UILabel LabelImmune;

    // MagicAttrEnumType에서 속성마다 약함, 강함, 면역 세 비트가 이 순서로 이어진다
    static readonly MonsterMagicAttrType[] Elements = {
        MonsterMagicAttrType.Fire,
        MonsterMagicAttrType.Ice,
        MonsterMagicAttrType.Lightning,
        MonsterMagicAttrType.Posion,
        MonsterMagicAttrType.Holy,
        MonsterMagicAttrType.Dark,
    };

    public void Set(MonsterInfo monsterInfo)
    {
        int magicAttrType = 0;
        MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(monsterInfo.raceType);
        if (raceInfo != null)
        {
            magicAttrType = raceInfo.magicAttrType;
        }

        LabelWeak.text = BuildNames(magicAttrType, MagicAttrEnumType.Fire_Weak);
        LabelStrong.text = BuildNames(magicAttrType, MagicAttrEnumType.Fire_Strong);
        LabelImmune.text = BuildNames(magicAttrType, MagicAttrEnumType.Fire_Immune);
    }

    string BuildNames(int magicAttrType, MagicAttrEnumType fireFlag)
    {
        string names = string.Empty;
        for (int i = 0; i < Elements.Length; ++i)
        {
            if ((magicAttrType & ((int)fireFlag << (i * 3))) == 0)
            {
                continue;
            }
            if (names.Length > 0)
            {
                names += ", ";
            }
            names += MonsterDescTool.BuildMagicAttrName((int)Elements[i]);
        }
        return names;
    }
}
