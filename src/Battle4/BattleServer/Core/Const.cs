namespace Core {
    // 배틀 서버(Brain) 에서 쓰는 상수.
    public static class Const {
        // 몬스터 상태 (비트 플래그, Monster.addState / checkState).
        public static class eMonsterState {
            public const int Stun = (int)EAbnormalState.Stun;            // 기절
            public const int Fear = (int)EAbnormalState.Fear;            // 공포
            public const int Frozen = (int)EAbnormalState.Frore;         // 빙결
            public const int Poisoning = (int)EAbnormalState.Poisoning;  // 중독
            public const int Berserk = (int)EAbnormalState.Anger;        // 분노
            public const int Escape = 1 << 9;           // 도주
            public const int WaitForDestroy = 1 << 10;  // 소멸 대기
            public const int NewTypeInc = (int)BM_MonsterStateType.NewType; // 뉴타입 능력치 증가
        }

        // 스킬 마크 (SkillHeaderInfo.skillMarkType 비트).
        public static class eSkillMarkType {
            public const int Damage = MonsterSkillMarkType.Damage;
            public const int Heal = MonsterSkillMarkType.Heal;
            public const int Buff = MonsterSkillMarkType.Buff;
            public const int DeBuff = MonsterSkillMarkType.Debuff;
            public const int Curse = MonsterSkillMarkType.Curse;
            public const int Bless = MonsterSkillMarkType.Bless;
            public const int Anger1 = MonsterSkillMarkType.MeleeAnger;
            public const int Anger2 = MonsterSkillMarkType.RangeAnger;
            public const int Anger3 = MonsterSkillMarkType.MagicAnger;
            public const int Anger4 = MonsterSkillMarkType.AllAnger;
            public const int NotCancelByDestroyState = 1 << 20;    // 소멸 대기 상태가 되어도 취소되지 않는 스킬
        }

        // 데미지 타입 (DamageType 플래그).
        public static class eDamageType {
            public const int All_Physical = DamageType.Physical;
            public const int All_Magic = DamageType.Magic;
            public const int Dot = DamageType.Dot;     // 지속 데미지 (중독)
        }

        // Frame.flag 비트.
        public static class eFrameFlag {
            public const int Poisoning = Frame.Flag.Poisoning;
            public const int FallBackStart = Frame.Flag.FallbackStart;
            public const int FallBackEnd = Frame.Flag.FallbackStop;
        }

        public static class eMonster {
            public const int NotHealHpRatio1 = 100;     // 이 HP 비율 이상이면 힐하지 않는다
        }

        // 전술 공격성 단계. 플레이어는 0 ~ 4 단계를 쓴다.
        public static class eMonsterTacticsAggressionStep {
            public const int Boss = 5;                  // 보스: 후퇴하지 않음
        }
    }
}
