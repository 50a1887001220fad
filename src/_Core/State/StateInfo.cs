namespace Core
{
public class StateInfo
{
	// 몬스터 상태이상 번호 (비트 플래그) 중 이펙트와 사운드가 붙는 상태.
	public static class StateEffects
	{
		public const int FrozenStateType	= 1 << 4;	// 빙결
		public const int PoisoningStateType	= 1 << 5;	// 중독
	}
}
}
