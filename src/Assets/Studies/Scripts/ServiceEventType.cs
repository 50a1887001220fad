using UnityEngine;

/** ServiceEvent에서 사용하는 이벤트 TYPE */
public enum ServiceEventType
{
    /// <summary>
    /// Explicit values: 6 and 7 have no member, and 0 is no type.
    /// </summary>
    NoticeMessage = 1,  // 공지사항
    EventImage = 2,     // 이벤트 이미지
    StageEvent = 3,     // 특정 스테이지 보상
    MonsterGotchaEvent = 4,     // 특정 몬스터 뽑기
    LoginGiftEvent = 5,         // 출석 이벤트
    IapEvent = 8,       // IAP 이벤트
    EventArea = 9,      // 활성화 된 지역
    ItemGotchaEvent = 10,   // 특정 아이템 뽑기
}
