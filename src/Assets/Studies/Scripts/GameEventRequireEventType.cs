public enum GameEventRequireEventType
{
    /// <summary>
    /// Implicit from None = 0, so MercWakeUp is 16; inserting a member shifts every later value.
    /// </summary>
    None = 0,
    EnterScene,     // 신 입장
    StartWave,      // 웨이브 시작
    VictoryBattle,  // 전투 승리
    DefeatBattle,   // 전투 패배
    ChangeTacticsPosition,  // 진열 위치 바꿈
    ChangeTacticsAggressive,    // 진열의 성향을 바꿈
    ChangeTacticsAttackPriority,    // 몬스터 타겟 우선방식 바꿈
    Touch,          // 화면 터치
    OpenPersonalTactics,    // 개인 진열 UI 연 상태. 닫으면 풀림.
    CompleteAchievement,// 업적 완료
    CompleteDailyQuest, // 일일 업적 완료
    ApplictionPause,    // 강제 종료!!
    ShowMessageWindow,  // 메시지 윈도우 보여짐
    Gotcha,          // 몬스터 혹은 아이템 뽑기 시행
    MoveNextWave,   // 펑침과 화이트 밀처가 퇴장함. 다음 웨이브로 넘어가야함.
    MercWakeUp,     // 몬스터 잠에서 깸
}
