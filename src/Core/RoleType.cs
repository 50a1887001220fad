namespace Core
{
    // 전투 연출용 역할 구분
    public enum RoleType
    {
        Tank = (int)MonsterRoleType.Defender,   // 방어 역할
    }
}
