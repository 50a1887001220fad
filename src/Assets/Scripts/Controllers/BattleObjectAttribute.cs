// 전투 오브젝트 속성
public class BattleObjectAttribute
{
	// 진영. 빨강이 내 팀(COMBATANT_FLAG.A)이다.
	public enum TeamFlag
	{
		Red = 0,
	}
}
