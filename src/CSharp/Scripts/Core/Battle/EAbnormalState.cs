namespace Core
{
    // 저주로 거는 상태이상. 몬스터 상태 비트와 같다. (Combatant.addState 의 상태값)
    public enum EAbnormalState
    {
        None        = 0,        // 없음
        Blind       = 1,        // 암흑
        Stun        = 2,        // 기절
        Fear        = 4,        // 공포
        Silence     = 8,        // 침묵
        Frore       = 16,       // 빙결
        Poisoning   = 32,       // 중독
        Anger       = 256,      // 분노
    }
}
