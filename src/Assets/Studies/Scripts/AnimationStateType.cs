/// <summary>
/// Animation states; Physical and Magical alias Attack and Skill, so they share those values.
/// </summary>
public enum AnimationStateType
{
    Idle,
    Attack,
    Move,
    Skill,
    Die,
    Win,
    Cast,
    Appear,
    Taunt,
    Fail,
    Disappear,

    Physical = Attack,
    Magical = Skill
}
