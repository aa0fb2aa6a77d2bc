/*
 * Implements the same platform interface for iOS by delegating to static IOSManager methods,
 * several of them under different names such as OrderPay2, TJCustomEvent3 and OpenYSBanner. Calls
 * with no iOS counterpart have empty bodies or return fixed values, such as channel "ios", zero
 * icons or false. The dictionary event overload flattens its map into a JSON-style string before
 * handing it over.
 */
using System.Collections.Generic;

public class PlatformIOS : PlatformInterface
{
    public void SetKeyEnable()
    {
    }

    public void ApplicationExit()
    {
    }

    public void CloseAd(string adName)
    {
        IOSManager.CloseAd(adName);
    }

    public void FailLevel(string level, string score)
    {
        // Only the level is forwarded; the score is dropped here and in FinishLevel.
        IOSManager.TJFailLevel(level);
    }

    public void FinishLevel(string level, string score)
    {
        IOSManager.TJFinishLevel(level);
    }

    public void FinishName(string level)
    {
        UnityEngine.Debug.Log("退出到合集主页");
        IOSManager.SetGameName(level);
    }

    public string GetChannel()
    {
        return "ios";
    }

    public int GetGiftCtrlFlagUse(int giftId)
    {
        return IOSManager.GetGiftCtrlFlagUse(giftId);
    }

    public int GetIconCount()
    {
        return 0;
    }

    public string GetIconURL(int id)
    {
        return "";
    }

    public string GetProjectId()
    {
        return IOSManager.getProjectid();
    }

    public string GetGameList()
    {
        return IOSManager.getGameList();
    }
    public string GetSceneIndex()
    {
        // Returns an empty string, whereas the Android fallback with no activity is "1".
        return "";
    }

    public bool IsAdBeOpenInLevel(string adName, int level)
    {
        return IOSManager.isAdBeOpenInLevel(adName, level);
    }

    public void IsAdReady(string adName)
    {
        IOSManager.IsAdReady(adName);
    }

    public bool IsMoreGameBtn()
    {
        return false;
    }

    public bool IsSupportExit()
    {
        return false;
    }

    public void OnIconClicked(int id)
    {
    }

    public void OpenActivityNotice()
    {
        IOSManager.OpenActivityNotice();
    }

    public void OpenActivityPage()
    {
        IOSManager.OpenActivityPage();
    }

    public void OpenAd(string adName)
    {
        IOSManager.OpenAd(adName);
    }

    public void OpenAdYuanSheng(string adName, int width, int height, int x, int y)
    {
        IOSManager.OpenYSBanner(adName, width, height, x, y);
    }

    public void OpenExitGame()
    {
    }

    public void OpenFeedback()
    {
        IOSManager.OpenFeedback();
    }

    public void OpenMoreGame()
    {
    }

    public void OpenRank()
    {
        IOSManager.OpenRank();
    }
    public void OpenUserAgreement()
    {
        IOSManager.OpenUserAgreement();
    }
    public void OrderPay(int payId)
    {
        IOSManager.OrderPay(payId);
    }

    public void OrderPay(int payId, string userData)
    {
        IOSManager.OrderPay2(payId, userData);
    }

    public void OrderPay(int payId, int price, string userData)
    {
        IOSManager.OrderPay3(payId, price, userData);
    }

    public void ShockPhone()
    {
        IOSManager.ShockPhone();
    }

    public void StartLevel(string level)
    {
        IOSManager.TJStartLevel(level);
    }

    public void TJCustomEvent(string eventId)
    {
        IOSManager.TJCustomEvent(eventId);
    }

    public void TJCustomEvent(string eventId, string label)
    {
        IOSManager.TJCustomEvent2(eventId, label);
    }

    public void TJCustomEvent(string eventId, Dictionary<string, string> attributes)
    {
        // A null map drops the event without logging.
        if (attributes == null)
        {
            return;
        }
        // Formats each pair as "key":"value" in the dictionary's enumeration order and wraps the
        // pairs in braces. For {a:1, b:2} param is {"a":"1","b":"2"}, and an empty map gives {}.
        // Keys and values are inserted as-is.
        List<string> pairs = new List<string>();
        foreach (string key in attributes.Keys)
        {
            pairs.Add(string.Format("\"{0}\":\"{1}\"", key, attributes[key]));
        }
        string param = "{" + string.Join(",", pairs) + "}";

        UnityEngine.Debug.Log("打点" + eventId + " <<<<<<<<-- " + param);
        IOSManager.TJCustomEvent3(eventId, param);
    }

    public void UseCDKey(string dhm)
    {
        IOSManager.UseCDKey(dhm);
    }

    public void OpenPrivacyPolicy()
    {

    }
    /// <summary>
    /// Of the two implementations, only this one can report audit mode as true.
    /// </summary>
    public bool IsAudit()
    {
        return IOSManager.GetAuditSwitch();
    }
}
