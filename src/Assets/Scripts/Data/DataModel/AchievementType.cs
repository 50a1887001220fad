namespace Core {
    // AchievementTaskType 외의 특수 업적 (AchievementInfo.taskType 값).
    public enum AchievementType
    {
        CaterpillarKill = 700,  // 애벌레 토벌
    }
}
