public enum GameEventActionType
{
    /// <summary>
    /// Values are implicit from None = 0, so GoToStep is 15 and ShowBossWord 21; adding a member
    /// anywhere but the end shifts every later value.
    /// </summary>
    None = 0,
    GuideTouch,             // 스크린에 가이드 터치를 보여줌
    GuideFormationIcon, // 진열 UI에 가이드 터치를 보여줌
    MoveFormationIcon,  // 진열 UI를 다른 곳으로 옮김. 지정된 곳에 없으면 원래 자리로 이동함.
    HighlightFormationPos,  // 특정 진열의 배경을 하이라이트 시킴.
    StartEventBattle,   // 전투 시작. 특정 맵의 특정 전투가 필요할 때는 맵 ID와 전투 TID를 구분자로 하여 지정
    MoveScene,      // 특정 신으로 이동함
    ClosePersonalTactics,   // 개인 진열 UI를 닫음
    LockTacticsPositionMove,    // 개인 진열의 몬스터들을 이동시키지 못하게 막음
    UnlockTacticsPositionMove,  // 개인 진열의 몬스터 이동을 풀어줌
    CloseLevelSelect,   // 레벨 선택 UI를 닫음
    Quit,               // 프로그램 강제 종료 시킴
    AskPhoneNumber,     // 폰 번호 물어봄
    Cancel,             // 퀘스트 취소 시킴
    OpenReviewPage,     // 스토어 리뷰 페이지를 염
    GoToStep,           // 튜토리얼 특정 스텝으로 점프
    CompleteAchievement, // 내전 몬스터 뽑으면 보상 ㄱ
    SetUpgradeTarget,   // 강화 카테고리 타겟 설정
    AchivementGotcha,   // 뽑기로 이동
    EndMercWakeUp,      // 몬스터 윙크 끝
    EndMoveWaveDialog,  // 꼬옥 잡아! 토크 끝
    ShowBossWord,       // 보스 월드 얘기 실행
}
