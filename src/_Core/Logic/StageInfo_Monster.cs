namespace Core
{
	// 스테이지 몬스터
	public class StageInfo_Monster
	{
		// 범위 안 몬스터 찾기 옵션 (BattleWorld.get...ListInRange 의 option 비트)
		public enum SortMobOption
		{
			Distance	= 0,	// 거리만 본다
			Man			= 1,	// 체력이 다 차지 않은 놈만
		}
	}
}
