namespace Core
{
    // 몬스터 상태 비트. 상태이상(EAbnormalState)과 같은 비트 공간이다. (Combatant.addState 의 상태값)
    public enum BM_MonsterStateType
    {
        Stun        = (int)EAbnormalState.Stun,         // 기절
        FocusCancel = (int)EAbnormalState.Silence,      // 시전 취소 (침묵)
        Freeze      = (int)EAbnormalState.Frore,        // 빙결
        KnockBack   = 1 << 6,                           // 넉백
        Bind        = 1 << 7,                           // 속박
        NewType     = 1 << 18,                          // 각성
    }
}
