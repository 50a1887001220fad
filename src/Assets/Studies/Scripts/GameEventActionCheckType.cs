using UnityEngine;

public enum GameEventActionCheckType
{
    /// <summary>
    /// None is 0, the default; real checks start at 1.
    /// </summary>
    None = 0,
    ReviewPageOpened,   // 스토어 리뷰 페이지가 열렸는지 확인용
}
