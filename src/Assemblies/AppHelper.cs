using UnityEngine;

public static class AppHelper
{
    private static string _persistentDataPath = string.Empty;

    // 파일(밸런스 데이터 등)을 저장하는 경로. 메인 스레드에서 initPersistentDataPath 로 정해 두고 다른 스레드에서도 읽는다.
    public static string persistentDataPath
    {
        get { return _persistentDataPath; }
    }

    public static void initPersistentDataPath()
    {
        _persistentDataPath = Application.persistentDataPath;
    }

    public static void Quit()
    {
        Application.Quit();
    }
}
