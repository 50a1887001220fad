using UnityEngine;

namespace Core {
    public enum AchievementTaskType 
    {
        /// <summary>
        /// Values here are implicit (None = 0, ClearLevel = 1, through MakeFriend = 13), so
        /// inserting a member shifts every later value.
        /// </summary>
        None,
                  
        ClearLevel ,   // 클리어 레벨
        KillMonster ,  // 몬스터 토벌
        WinPvE ,       // PvE 승리
        ClearStage,    // 완벽클리어
        MonsterMaxLevel, //몬스터 최대 레벨 달성
        Recommending,  // 추천하기
        BeRecommended, // 추천받기
        Invite,        // 초대받기
        TeamLevelup,   // 팀 레벨업 
        ChargeTotal ,  // 유료 충전 금액
        HonorPointTotal , // 명예 포인트 보유
        CrystalTotal,   // 크리스탈 보유
        MakeFriend,  // 친구가 되어라

        /// <summary>
        /// Each group owns a band of one hundred values, bounded by Begin_ and End_ markers, so a
        /// task's group follows from its value (KillBossMonster = 102, in 100..199).
        /// </summary>
        Begin_HuntingGroup = 100,
        KillAnyMonster = Begin_HuntingGroup + 1,     // 어떤 몬스터
        KillBossMonster = Begin_HuntingGroup + 2,    // 보스 몬스터
        CollectAnyItem = Begin_HuntingGroup + 3,     // 아무 아이템
        End_HuntingGroup = 199,

        Begin_BattleGroup = 200,
        CallFriendHelper = Begin_BattleGroup + 1,  // 지인 몬스터 소환
        CallAdventurerHelper = Begin_BattleGroup + 2,   // 모험가 몬스터 소환
        FinishColosseum = Begin_BattleGroup + 3,   // 콜로세움 완료
        FinishSurvival = Begin_BattleGroup + 4,   // 서바이벌 완료
        FinishAdventure = Begin_BattleGroup + 5,   // 모험 완료
        FinishDungeon = Begin_BattleGroup + 6,   // 던전 완료
        End_BattleGroup = 299,

        Begin_UpgradeGroup = 300,
        StrengthenMonster = Begin_UpgradeGroup + 1,    // 몬스터 강화
        EvolutionMonster = Begin_UpgradeGroup + 2,    // 몬스터 진화
        RemodelMonster = Begin_UpgradeGroup + 3,    // 몬스터 개조
        LearnSkill = Begin_UpgradeGroup + 4,    // 스킬 배우기
        LearnLeaderSkill = Begin_UpgradeGroup + 5,    // 통솔 스킬 배우기
        UpgradeEquipment = Begin_UpgradeGroup + 6,    // 장비 강화
        UpgradeWeapon = Begin_UpgradeGroup + 7,    // 무기 강화
        UpgradeArmor = Begin_UpgradeGroup + 8,    // 방어구 강화
        UpgradeAccessory = Begin_UpgradeGroup + 9,    // 장신구 강화
        StrengthenExtMonster = Begin_UpgradeGroup + 10,   // 최대 초월 랭크까지 강화
        PromoteMonster = Begin_UpgradeGroup + 11,   // 몬스터 기원
        CollectMonster = Begin_UpgradeGroup + 12,   // 몬스터 수집
        MixedMonster = Begin_UpgradeGroup + 13,   // 몬스터 혼합
        UpgradeMonsterGradeAndFullLevel = Begin_UpgradeGroup + 14,   // 몬스터 승급 후 최대 레벨까지
        LearnSkillGrade = Begin_UpgradeGroup + 15,   // 스킬 등급 업
        UpgradeWeaponGrade = Begin_UpgradeGroup + 16,   // 무기 등급 업
        UpgradeArmorGrade = Begin_UpgradeGroup + 17,   // 방어구 등급 업
        UpgradeAccessoryGrade = Begin_UpgradeGroup + 18,   // 장신구 등급 업
        UseSoulStone = Begin_UpgradeGroup + 19,   // 소울스톤 사용
        UpgradeMonsterGrade = Begin_UpgradeGroup + 20,   // 몬스터 승급
        End_UpgradeGroup = 399,

        Begin_StoreGroup = 400,
        HireMonsterByHonorPoint = Begin_StoreGroup + 1,    // 명예포인트로 동료 영입
        HireMonsterByCrystal = Begin_StoreGroup + 2,    // 크리스탈로 동료 영입
        BuyEnergy = Begin_StoreGroup + 3,    // 스태미너 구매
        BuyMaterial = Begin_StoreGroup + 4,    // 재료 구매
        BuyTimes = Begin_StoreGroup + 5,    // 횟수 구매
        End_StoreGroup = 499,

        CompleteDailyQuestAll = 500, // 일일퀘스트 올 컴플릿
        
        RecommenderGotLevel = 600,   // 추천 보상으로 추가 레벨
        RecommenderGotVip = 601,     // 추천 보상으로 추가 브이아이피

        /// <summary>
        /// These aliases share their targets' values (500 and 5), so a stored number cannot tell
        /// the two names apart.
        /// </summary>
        CompleteDailyQuest = CompleteDailyQuestAll,
        UpgradeMaxLevel = MonsterMaxLevel,

    }
}
