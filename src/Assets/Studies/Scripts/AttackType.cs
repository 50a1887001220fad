/// <summary>
/// Attack kinds are numbered from 1, so a default zero matches no member.
/// </summary>
public enum AttackType
{
    Normal = 1,
    Bow = 2,
    Gun = 3,
    Magic = 4,
}
