namespace Core
{
    public static class BalanceConfig
    {
        // 밸런스 데이터에서 사용하지 않는 인덱스 (능력치, 종족, 개수 등).
        public const int InvalidIndex = -1;
    }
}
