// 전투 공통 값
public static class BattleManager
{
	// 레이드 전술에 표시하는 최대 멤버 수
	public const int RAID_DISPLAYED_MEMBER_NUMBER = 5;
}
