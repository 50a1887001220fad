using UnityEngine;

[System.Serializable]
public enum ServerOnlineStatus
{
    /// <summary>
    /// Start (0) and End (5) lie outside the statuses Idle to Full (1 to 4).
    /// </summary>
    Start = 0,
    Idle = 1,   // 쓰잘데기 없는 코드용
    Good = 2,   // 쾅쾅!
    Busy = 3,   // 좀 버벅버벅한데?
    Full = 4,   // 접속 안됨!!
    End = 5,    // 쓰잘데기 없는 코드용
}
