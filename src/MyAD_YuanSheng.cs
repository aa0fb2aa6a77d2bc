/*
 * Opens the YuanSheng ad over a RectTransform's area, or closes it, through ADUtils; null or empty
 * names are ignored.
 */
using UnityEngine;

public class MyAD_YuanSheng
{
    /// <summary>
    /// ShowAD
    /// adName:
    /// 展示的广告的key值
    /// rt:
    /// 展示原生广告的区域(宽度、高度、x坐标、y坐标)
    /// </summary>
    public static void ShowAD(string adName, RectTransform rt)
    {   
        if (!string.IsNullOrEmpty(adName))
        {
            Debug.Log("MyAD - Show YuanSheng : " + adName);
            // The screen size is passed as the game size, so NativeADAdapter's scaling cancels
            // out: width 300 on a 1080-wide screen gives 300 * 1080 / 1080 = 300. The int casts
            // drop any fractions.
            ADUtils.NativeADAdapter(adName, (int)rt.rect.width, (int)rt.rect.height, (int)rt.transform.position.x, (int)rt.transform.position.y, Screen.width, Screen.height);
        }
    }

    public static void CloseAD(string adName)
    {
        if (!string.IsNullOrEmpty(adName))
        {
            Debug.Log("MyAD - Close YuanSheng : " + adName);
            ADUtils.CloseAd(adName);
        }
    }
}
