namespace Core
{
    // 워프 스킬 종류 (SkillWarpOpInfo.warpType, 0 은 없음)
    public enum MonsterWarpType
    {
        SelfTeleport    = 1,    // 자기 순간이동
        Push            = 2,    // 밀어내기
        Pull            = 3,    // 끌어당기기
    }
}
