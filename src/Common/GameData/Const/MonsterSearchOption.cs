namespace Core
{
    public static class MonsterSearchOption
    {
        public const int None = 0;                  //아무 옵션 없음
        /// <summary>
        /// This is a bit flag. Further options take higher bits and combine with OR.
        /// </summary>
        public const int HPIsnotFull = 1 << 0;      //체력이 풀이 아닌 것만
    }
}
