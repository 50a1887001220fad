// 전투 월드의 진영 플래그. A 는 내 팀(승리 판정 0), B 는 상대 팀.
public static class COMBATANT_FLAG
{
    public const int A = 0;
    public const int B = 1;
}
