namespace Core
{
    // 몬스터 속성. 그 속성이 강하거나 면역인 비트 (MagicAttrType)
    public enum MonsterMagicAttrType
    {
        Fire        = MagicAttrType.Fire_Strong | MagicAttrType.Fire_Immune,
        Ice         = MagicAttrType.Ice_Strong | MagicAttrType.Ice_Immune,
        Lightning   = MagicAttrType.Lightning_Strong | MagicAttrType.Lightning_Immune,
        Posion      = MagicAttrType.Poison_Strong | MagicAttrType.Poison_Immune,
        Holy        = MagicAttrType.Holy_Strong | MagicAttrType.Holy_Immune,
        Dark        = MagicAttrType.Dark_Strong | MagicAttrType.Dark_Immune,
    }
}
