using UnityEngine;

public enum MailCategoryType
{
    General,    // 일반
    Gift,       // 선물
    Etc,        // 기타
    /// <summary>
    /// Max is 3, the category count; keep it last.
    /// </summary>
    Max
}
