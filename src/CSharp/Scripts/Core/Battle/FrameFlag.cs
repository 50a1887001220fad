namespace Core
{
    // 스킬 처리 결과로 프레임에 켜는 플래그 (Frame.Flag 비트)
    public enum FrameFlag
    {
        CriticalApplied     = Frame.Flag.Critical,
        TargetEvaded        = Frame.Flag.Evade,
        BuffApplied         = Frame.Flag.Buff,
        DebuffApplied       = Frame.Flag.Debuff,
        CurseApplied        = Frame.Flag.Curse,
        CureApplied         = Frame.Flag.Bless,         // 축복으로 상태이상 치료
        NonDamage           = Frame.Flag.Immune,        // 데미지 없음 (면역)
        StrongDamage        = Frame.Flag.StrongDmg,
        WeakDamage          = Frame.Flag.WeakDmg,
        ReflectApplied      = Frame.Flag.Reflection,
        AbsorbApplied       = Frame.Flag.Absorb,
        IgnoreDistanceCheck = Frame.Flag.Bloodsucking,  // 흡혈 회복 프레임. 거리와 상관없이 공격자에게 들어간다.
    }
}
