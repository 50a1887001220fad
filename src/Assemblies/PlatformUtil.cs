using System;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

// 이 기기의 정보. 서버 요청마다 함께 보낸다.
public static class PlatformUtil
{
    public static string GetDeviceId()
    {
        return Environment.MachineName;
    }

    public static string GetUDID()
    {
        return GetDeviceId();
    }

    public static string GetPlatform()
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            return "WindowsPlayer";
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            return "OSXPlayer";
        return "LinuxPlayer";
    }

    public static string GetDeviceOS()
    {
        return RuntimeInformation.OSDescription;
    }

    public static string GetOSVersion()
    {
        return Environment.OSVersion.VersionString;
    }

    public static string GetDeviceModel()
    {
        return RuntimeInformation.OSArchitecture.ToString();
    }

    public static string GetMacAddr()
    {
        foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                return ni.GetPhysicalAddress().ToString();
        }
        return string.Empty;
    }

    // PC 에는 통신사가 없다.
    public static string GetCarrier()
    {
        return string.Empty;
    }

    public static string GetNetwork()
    {
        return NetworkInterface.GetIsNetworkAvailable() ? "LAN" : "None";
    }

    // 플랫폼 SDK 가 없는 빌드.
    public static string GetSDKVersion()
    {
        return string.Empty;
    }

    public static string GetPackageName()
    {
        return (System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly()).GetName().Name;
    }

    // 플랫폼 SDK 의 배포 채널. PC 빌드는 채널이 없다.
    public static string GetAppChannel()
    {
        return string.Empty;
    }

    public static string GetPayChannel()
    {
        return GetAppChannel();
    }

    // 게스트 계정 아이디의 앞부분 (플랫폼별).
    public static string GetAccountIdPrefix()
    {
        return "pc";
    }
}
