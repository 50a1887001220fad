using Core;

// AchievementSchema.result 중 진행 수치가 아닌 값
public enum AchievementProgress
{
    WaitForComplete = AchievementResultType.WaitForComplete,   // 보상대기
    Completed = AchievementResultType.Completed,               // 완료 (보상 받음)
}
