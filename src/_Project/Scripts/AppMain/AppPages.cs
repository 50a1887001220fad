using UnityEngine;

// 앱 밖의 페이지 열기
public static class AppPages
{
    // 스토어의 앱 페이지 (리뷰 남기기)
    public static void OpenReviewPage()
    {
        Application.OpenURL(ServerList.Instance.PackageUrl);
    }
}
