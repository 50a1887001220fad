namespace Core
{
    ///<summary>
    ///몬스터 등급 타입.
    ///</summary>
    public enum MonsterGradeType
    {
        None   = -1,
        /// <summary>
        /// Values are zero-based: the star count is the value plus one, e.g. Star5 is 4.
        /// </summary>
        Star1   = 0,            // 1성
        Star2   = 1,            // 2성
        Star3   = 2,            // 3성
        Star4   = 3,            // 4성
        Star5   = 4,            // 5성
        Star6   = 5,            // 6성
        Star7   = 6,            // 7성
        Star8   = 7,            // 8성
        Star9   = 8,            // 9성
        MaxCount,
    }
}
