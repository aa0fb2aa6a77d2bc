/*
 * Shows or hides a banner ad through ADUtils, ignoring null or empty names and defaulting to the
 * name "banner".
 */
using UnityEngine;

public class MyAD_Banner
{
    public static void ShowAD(string adName = "banner")
    {
        if (!string.IsNullOrEmpty(adName))
        {
            Debug.Log("MyAD - Show Banner : " + adName);
            ADUtils.OpenAd(adName);
        }
    }

    public static void CloseAD(string adName = "banner")
    {
        if (!string.IsNullOrEmpty(adName))
        {
            Debug.Log("MyAD - Close Banner : " + adName);
            ADUtils.CloseAd(adName);
        }
    }
}
