namespace Core
{
    public static class GameDefine
    {
        // 값이 지정되지 않았음 (아이템 없음, 몬스터 없음, 랜덤 시드 없음 등).
        public const int INVALID_VALUE = -1;
    }
}
