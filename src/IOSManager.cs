/// <summary>
/// IOSManager
/// </summary>
public class IOSManager
{
    /// <summary>
    /// OpenAd
    /// 播放视频广告
    /// 播放banner广告(window编辑器看banner 和视频播放功能)
    /// </summary>
    /// <param name="adName"></param>
    public static void OpenAd(string adName)
    {
    }

    /// <summary>
    /// The body is empty, so the size and position arguments are ignored and the call returns at
    /// once.
    /// </summary>
    public static void OpenYSBanner(string adName, int width, int height, int x, int y)
    {
    }

    /// <summary>
    /// CloseAd
    /// 关闭banner广告
    /// </summary>
    /// <param name="adName"></param>
    public static void CloseAd(string adName)
    {
    }

    /// <summary>
    /// IsAdReady
    /// 视频广告对象是否准备完毕
    /// </summary>
    /// <param name="adName"></param>
    public static void IsAdReady(string adName)
    {
    }


    /// <summary>
    /// isAdBeOpenByLevel
    /// 是否开启广告
    /// </summary>
    /// <param name="adName"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static bool isAdBeOpenInLevel(string adName, int level)
    {
        // False for every ad name and level.
        return false;
    }

    public static void ShockPhone()
    {
    }

    /// <summary>
    /// The custom event methods ignore their ids, labels and JSON maps.
    /// </summary>
    public static void TJCustomEvent(string eventId)
    {
    }

    public static void TJCustomEvent2(string eventId, string label)
    {
    }

    public static void TJCustomEvent3(string eventId, string jsonMap)
    {
    }

    /// <summary>
    /// The level-tracking methods have empty bodies, so calls return without recording anything.
    /// </summary>
    public static void TJStartLevel(string level)
    {
    }

    public static void TJFailLevel(string level)
    {
    }

    public static void TJFinishLevel(string level)
    {
    }

    /// <summary>
    /// Each OrderPay variant has an empty body, so nothing happens here whatever the id, price or
    /// user data.
    /// </summary>
    public static void OrderPay(int payId)
    {
    }

    public static void OrderPay2(int payId, string userData)
    {
    }

    public static void OrderPay3(int payId, int price, string userData)
    {
    }

    // 完成兑换码
    public static void UseCDKey(string dhm)
    {
    }

    // 获取礼包开关
    public static int GetGiftCtrlFlagUse(int giftId)
    {
        // Zero for every gift id.
        return 0;
    }

    // 打开平台验证页面
    public static void OpenActivityPage()
    {
    } 

    // 公告
    public static void OpenActivityNotice()
    {
    }

    // 打开排行榜
    public static void OpenRank()
    {
    }

    // 打开用户协议界面
    public static void OpenUserAgreement()
    {
    }

    // 打开意见反馈界面
    public static void OpenFeedback()
    {
    }

    public static string getProjectid()
    {
        // Returns the project id held by GKAPI.
        return GKAPI.projectId;
    }
    public static string getGameList()
    {
        // A fixed string, the same on every call.
        return "qitashouyou";
    }
    /// <summary>
    /// The name argument is ignored.
    /// </summary>
    public static void SetGameName(string name)
    {
    }

    public static bool GetAuditSwitch()
    {
        // False on every call, whatever state the game is in.
        return false;
    }
}
