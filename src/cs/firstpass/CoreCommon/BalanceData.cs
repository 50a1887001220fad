namespace Core
{

// 밸런스 테이블(MonsterParameter, ItemTable, ...)의 공통 베이스. BalanceManager 에 등록된다.
public class BalanceData
{
}
}
