using UnityEngine;


namespace Core {
    public enum BattleType
    {
        Adventure,            // 모험
        Survival,           // 서바이벌
        Colosseum,          // 콜로세움
        Raid,               // 레이드
        WorldBoss,          // 월드 보스
        GameEvent,           // 이벤트 배틀 + 아이템 뿌리기        
        Test,               // 테스트용 배틀
        TestAdventure,      // 테스트용 모험        
        UseClearCard,       // 소탕
        Explorer,       // 활동하기

        /// <summary>
        /// None is not 0 here; it takes the next value (10), so default(BattleType) is Adventure.
        /// </summary>
        None,

        /// <summary>
        /// Pve is an alias that shares Adventure's value, 0.
        /// </summary>
        Pve = Adventure
    }


}
