namespace Core
{
public class StateInfo
{
	// 몬스터 상태이상 번호 (비트 플래그) 중 이펙트와 사운드가 붙는 상태.
	public static class StateEffects
	{
		public const int FrozenStateType	= (int)EAbnormalState.Frore;	// 빙결
		public const int PoisoningStateType	= (int)EAbnormalState.Poisoning;	// 중독
	}
}
}
