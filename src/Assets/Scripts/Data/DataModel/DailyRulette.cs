using UnityEngine;
using JsonFx.Json;

namespace Core {
    /// <summary>
    /// Values start at 1, so 0 is not a defined item type; the notes refer to an entry's second and
    /// third parameters.
    /// </summary>
    public enum DailyRouletteItemType {
        GotchaByGrade = 1,      // 가챠_등급으로 뽑기:2번변수는 등급(1,2), 3번변수는 횟수
        GotchaByRole = 2,       // 가챠_역할로 뽑기.2번변수는 역할(1~6), 3번변수는 횟수
        GotchaByRaceType = 3,   // 가챠_종족으로 뽑기:2번변수는 종족(1~4), 3번변수는 횟수
        Material = 4,           // 재료_재료번호(2번변수), 수량(3번변수)
        /// <summary>
        /// Currency kinds use only the third parameter, as the amount.
        /// </summary>
        Gold = 5,               // 기타_골드(3번변수)
        Crystal = 6,            // 기타_크리스탈(3번변수)
        Energy = 7,             // 기타_에너지(3번변수)
        ClearCard = 8,          // 기타_소탕권숫자(3번변수)
        GoldCoupon = 9,         // 기타_골드쿠폰(3번변수)
        ExpCoupon = 10,         // 기타_경험치쿠폰(3번변수)
    }
}
