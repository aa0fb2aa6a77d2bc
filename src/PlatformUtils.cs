/// <summary>
/// Holds one platform implementation, created lazily on the first read of platform: PlatformIOS on
/// iPhone, PlatformAndroid on Android, and null on other runtimes such as the editor, where the
/// check repeats on every read because null is not cached. Each static wrapper reads platform and,
/// when it is null, does nothing or returns a default of null, 0 or false.
/// </summary>
public class PlatformUtils
{
    public const bool isPingCeVersion = false;
    private static PlatformInterface _platform;

    public static void SetKeyEnable()
    {
        if (platform == null)
        {
            return;
        }
        platform.SetKeyEnable();
    }

    public static PlatformInterface platform
    {
        get
        {
            if (PlatformUtils._platform == null)
            {
                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
                {
                    PlatformUtils._platform = new PlatformIOS();
                }
                else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
                {
                    PlatformUtils._platform = new PlatformAndroid();
                }
            }
            return PlatformUtils._platform;
        }
    }
    /// <summary>
    /// Returns null with no platform, while PlatformAndroid itself falls back to an empty string
    /// when its activity is missing.
    /// </summary>
    public static string GetChannel()
    {
        if (platform == null)
        {
            return null;
        }
        return platform.GetChannel();
    }
    public static bool IsSupportExit()
    {
        return platform != null && platform.IsSupportExit();
    }
    public static void OpenExitGame()
    {
        if (platform == null)
        {
            return;
        }
        platform.OpenExitGame();
    }
    public static void ApplicationExit()
    {
        if (platform == null)
        {
            return;
        }
        platform.ApplicationExit();
    }
    public static void ShockPhone()
    {
        if (platform == null)
        {
            return;
        }
        platform.ShockPhone();
    }
    public static void OnIconClicked(int id)
    {
        if (platform == null)
        {
            return;
        }
        platform.OnIconClicked(id);
    }
    public static string GetIconURL(int id)
    {
        if (platform == null)
        {
            return null;
        }
        return platform.GetIconURL(id);
    }
    public static int GetIconCount()
    {
        if (platform == null)
        {
            return 0;
        }
        return platform.GetIconCount();
    }

    public static void OpenPrivacyPolicy()
    {
        if (platform == null)
        {
            return;
        }
        platform.OpenPrivacyPolicy();
    }
    public static bool IsAudit()
    {
        // False both when there is no platform and when the platform reports no audit.
        return platform != null && platform.IsAudit();
    }
}
