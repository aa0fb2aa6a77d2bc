using UnityEngine;

/// <summary>
/// ADUtils
/// 广告工具类
/// 
/// </summary>
public class ADUtils
{
    /// <summary>
    /// Selects which ad format a name refers to: video, banner, plaque or YUANSHENG.
    /// </summary>
    public enum AdType
    {
        VIDEO = 0,
        BANNER = 1,
        PLAQUE = 2,
        YUANSHENG = 3,
    }

    /// <summary>
    /// Read on every call. Each method below does nothing when it is null, except
    /// IsAdBeOpenInLevel, which returns false.
    /// </summary>
    static PlatformInterface platform
    {
        get
        {
            return PlatformUtils.platform;
        }
    }

    /// <summary>
    /// Set by each OpenAdVideo call; when it is null, every AudioSource is muted directly.
    /// </summary>
    static Callback<bool> callbackSoundMute;

    /// <summary>
    /// GetVidioAdEventNames
    /// </summary>
    /// <param name="adName"></param>
    /// <param name="evtReadySucc"></param>
    /// <param name="evtReadyFail"></param>
    /// <param name="evtPlaySucc"></param>
    /// <param name="evtPlayFail"></param>
    public static void GetVidioAdEventNames(string adName,
        out string evtReadySucc, out string evtReadyFail,
        out string evtPlaySucc, out string evtPlayFail)
    {
        // These names must match the ones dispatched through ADManager: adName "reward" gives
        // "reward_ready_success", "reward_ready_fail", "reward_video_success" and
        // "reward_video_fail".
        evtReadySucc = string.Format("{0}_ready_success", adName);
        evtReadyFail = string.Format("{0}_ready_fail", adName);
        evtPlaySucc = string.Format("{0}_video_success", adName);
        evtPlayFail = string.Format("{0}_video_fail", adName);
    }

    /// <summary>
    /// GetVidioPlayAdEventNames
    /// </summary>
    /// <param name="adName"></param>
    /// <param name="evtPlaySucc"></param>
    /// <param name="evtPlayFail"></param>
    public static void GetVidioPlayAdEventNames(string adName,
        out string evtPlaySucc, out string evtPlayFail)
    {
        // Same play names as in GetVidioAdEventNames; keep the two in step.
        evtPlaySucc = string.Format("{0}_video_success", adName);
        evtPlayFail = string.Format("{0}_video_fail", adName);
    }

    /// <summary>
    /// 获取视频广告 已经准备好, 或者准备失败的事件名称列表
    /// </summary>
    /// <param name="adName"></param>
    /// <param name="evtReadySucc"></param>
    /// <param name="evtReadyFail"></param>
    public static void GetVidioReadyAdEventNames(string adName,
        out string evtReadySucc, out string evtReadyFail)
    {
        // Same ready names as in GetVidioAdEventNames; keep the two in step.
        evtReadySucc = string.Format("{0}_ready_success", adName);
        evtReadyFail = string.Format("{0}_ready_fail", adName);
    }

    /// <summary>
    /// SoundMute
    /// </summary>
    /// <param name="isMute"></param>
    public static void SoundMute(bool isMute)
    {
        Debug.Log("ADUtils: sound->mute " + isMute);

        // The handler is cleared after the unmute, so the mute and unmute of one video go through it.
        if (callbackSoundMute != null)
        {
            Debug.Log("ADUtils: set mute by callback");
            callbackSoundMute(isMute);
            if (!isMute) callbackSoundMute = null;
            return;
        }

        // Affects every active AudioSource, not only those tied to the ad.
        AudioSource[] audioSources = GameObject.FindObjectsOfType<AudioSource>();

        foreach (AudioSource audioSource in audioSources)
        {
            audioSource.mute = isMute;
        }

        Debug.Log("ADUtils: sound->mute " + isMute + " count: " + audioSources.Length);
    }

    /// <summary>
    /// 打开广告
    /// </summary>
    public static void OpenAd(string adName)
    {
        Debug.Log("ADUtils: OpenAd->adName is " + adName);
        // With no platform this does nothing apart from the log line.
        if (platform != null)
        {
            platform.OpenAd(adName);
        }
    }

    /// <summary>
    /// 打开视频广告
    /// </summary>
    public static void OpenAdVideo(string adName, Callback<bool> handleSoundMute = null)
    {
        Debug.Log("ADUtils: OpenAdVideo->adName is " + adName);
        // Must be stored before the SoundMute(true) below, which uses it.
        callbackSoundMute = handleSoundMute;
        // Throws NullReferenceException if no ADManager exists yet. After the video, ADManager
        // unmutes through this class's SoundMute.
        ADManager.Instance.callbackSoundMute = SoundMute;

        // Muting happens even when platform is null.
        SoundMute(true);

        if (platform != null)
        {
            platform.OpenAd(adName);
        }
    }

    /// <summary>
    /// 关闭广告
    /// </summary>
    /// <param name="adName"></param>
    public static void CloseAd(string adName)
    {
        Debug.Log("ADUtils: CloseAd->adName is " + adName);
        if (platform != null)
        {
            platform.CloseAd(adName);
        }
    }

    /// <summary>
    /// 广告是否已经准备好
    /// </summary>
    /// <param name="adName">广告名称</param>
    public static void IsAdReady(string adName)
    {
        // Nothing is returned; MyAD_Video waits for the ready_success or ready_fail event instead.
        if (platform != null)
        {
            platform.IsAdReady(adName);
        }
    }

    /// <summary>
    /// 判断当前关卡是否开启广告
    /// </summary>
    /// <param name="adName"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static bool IsAdBeOpenInLevel(string adName, int level)
    {
        if (platform != null)
        {
            return platform.IsAdBeOpenInLevel(adName, level);
        }

        return false;
    }

    /// <summary>
    /// 原生广告打开适配
    /// </summary>
    /// <param name="adName"></param>
    /// <param name="width"></param> 原生广告当前宽度
    /// <param name="height"></param>原生广告当前高度
    /// <param name="x"></param> 原生广告 X方向坐标
    /// <param name="y"></param> 原生广告 y方向坐标
    /// <param name="WINSIZE_Width"></param> 原生广告 当前游戏宽度
    /// <param name="WINSIZE_Height"></param>原生广告 当前游戏高度
    public static void NativeADAdapter(string adName, int width, int height, int x, int y, int WINSIZE_Width, int WINSIZE_Height)
    {
        // Scales from the given window size to the screen, multiplying before dividing to keep
        // integer precision: width 300, Screen.width 1080 and WINSIZE_Width 720 give 450.
        int resolut_width = width * Screen.width;
        int resolut_height = height * Screen.height;
        int resolut_x = x * Screen.width;
        int resolut_y = y * Screen.height;

        // A WINSIZE_Width or WINSIZE_Height of zero throws DivideByZeroException.
        width = resolut_width / WINSIZE_Width;
        height = resolut_height / WINSIZE_Height;
        x = resolut_x / WINSIZE_Width;
        y = resolut_y / WINSIZE_Height;

        ADUtils.OpenAdYuanSheng(adName, width, height , x, y);
    }
    
    /// <summary>
    /// 打开原生广告
    /// </summary>
    public static void OpenAdYuanSheng(string adName, int width, int height, int x, int y)
    {
        Debug.Log("ADUtils: OpenAdYuanSheng->adName is " + adName);
        if (platform != null)
        {
            // Values arrive in screen pixels when called from NativeADAdapter, and unchanged when
            // called directly.
            platform.OpenAdYuanSheng(adName, width, height, x, y);
        }
    }
}
