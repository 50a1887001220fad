using UnityEngine;

public enum TeamInfoTacticsType
{
    Main = 0,   // 메인 전투
    Colosseum,	// 내전
    Survival,	// 서바이벌
    Raid,		// 합전
    /// <summary>
    /// Max is 4, the count of tactics types; keep it last.
    /// </summary>
    Max,
}
