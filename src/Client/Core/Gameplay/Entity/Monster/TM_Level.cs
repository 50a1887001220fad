// 뉴타입 스킬 레벨
public enum TM_Level
{
    None = 0,
    Lv1,
    Lv2,
    Lv3,
    Lv4,
    Lv5,
    Lv6,
    Lv7,
    Lv8,
}
