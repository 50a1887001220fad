namespace Core
{
	// 몬스터 상태 (StateManager 의 상태 비트). EAbnormalState, BM_MonsterStateType 과 같은 비트 공간.
	public static class State
	{
		public enum Flag
		{
			BLIND		= EAbnormalState.Blind,	// 암흑
			_STUN_		= EAbnormalState.Stun,	// 기절 (겹칠 수 없음)
			FAST		= 1 << 11,				// 가속 (겹칠 수 없음)
			GHOST		= 1 << 12,				// 유령 (노려지지 않음)
			SPECIALACT	= 1 << 13,				// 특수 행동 중 (깨우기 스킬만 사용)
		}
	}
}
