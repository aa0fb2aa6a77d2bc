/// <summary>
/// Shows a plaque ad through ADUtils with game sound muted and unmutes after closing it, optionally
/// skipping the ad for a level where it is off.
/// </summary>
public class MyAD_Plaque
{
    /// <summary>
    /// ShowAD
    /// level:
    /// 当前关卡，可以不填，取消banner广告随机一个的关卡限制
    /// </summary>
    public static void ShowAD(string adName, int level = -1)
    {
        // With the default of -1 the level restriction is skipped.
        if (!string.IsNullOrEmpty(adName))
        {
            // Level 0 counts as a real level; with no platform set, ADUtils.IsAdBeOpenInLevel
            // returns false, so any level of 0 or more suppresses the ad.
            if (level > -1 && ADUtils.IsAdBeOpenInLevel(adName, level) == false)
            {
                return;
            }

            UnityEngine.Debug.Log("MyAD - Show Plaque : " + adName);

            ADUtils.SoundMute(true);
            ADUtils.OpenAd(adName);
        }
    }

    public static void CloseAD(string adName)
    {
        if (!string.IsNullOrEmpty(adName))
        {
            UnityEngine.Debug.Log("MyAD - Close Plaque : " + adName);
            ADUtils.CloseAd(adName);
            ADUtils.SoundMute(false);
        }
    }
}
