namespace Core {
    public enum TeamSkillType
    {
        None = 0,
        Managing = 1,       // 관리 (최대 몬스터 수)
        Storage = 2,        // 창고 (최대 아이템 수)
        CraftWeapon = 3,    // 무기 제작
        CraftArmor = 4,     // 방어구 제작
        CraftAcc = 5,       // 장신구 제작

        MaxMonsterNum = Managing,
        MaxItemNum = Storage,
    }
}
