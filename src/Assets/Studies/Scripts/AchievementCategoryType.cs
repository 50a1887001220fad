using UnityEngine;

public enum AchievementCategoryType
{
    InProgress=0,       // 진행중
    WaitForComplete,    // 보상대기
    Completed,          // 완료
    DailyQuest,         // 일일퀘스트
    /// <summary>
    /// Max equals the number of categories before it (4); keep it last.
    /// </summary>
    Max,
}
