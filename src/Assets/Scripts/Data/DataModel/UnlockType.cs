namespace Core {
    // 퀘스트(스테이지 클리어, 팀 레벨)로 개방되는 컨텐츠. UnlockTable 과 MonsterTeamInfo.unlock 에 번호로 저장된다.
    public enum UnlockType
    {
        Dungeon = 1,            // 던전
        DailyQuest = 2,         // 일일 퀘스트
        PersonalTactics = 3,    // 개인 전술
        TipForWin = 4,          // 승리 팁
    }
}
