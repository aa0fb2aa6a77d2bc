/*
 * Bridges game calls to Android through Unity's JNI wrappers. The constructor, and only when
 * running on Android, loads a static ad adapter class, registers an AdListener proxy with it for
 * callbacks, and caches the current Unity activity. Nearly every method forwards its arguments to
 * a Java method on that cached activity, and returns a fixed default when the activity is null,
 * which it is on any other runtime. OpenAd and CloseAd call the static adapter first. The
 * dictionary overload of TJCustomEvent converts its map through dicToMap before sending it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlatformAndroid : PlatformInterface
{
    //当前activity
    private AndroidJavaObject m_curActivity;
    //统一SDK API入口
    public static AndroidJavaClass AdAdapter;

    /// <summary>
    /// PlatformUtils.platform builds an instance of this class on Android; on any other runtime
    /// neither field is set, so AdAdapter stays null and every activity-guarded method below
    /// returns its default.
    /// </summary>
    public PlatformAndroid()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            PlatformAndroid.AdAdapter = new AndroidJavaClass("com.galvitia.ad.AdAdapter");
            // The listener is registered with the adapter right away so that reward callbacks from
            // the Java side can reach AdListener.onRewarded.
            PlatformAndroid.AdAdapter.CallStatic("SetAdCallBack", new object[] { new AdListener() });
            // Reads the static currentActivity field of UnityPlayer; every later Call in this
            // class goes to this object.
            this.m_curActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    public void SetKeyEnable()
    {
        // Every activity-backed method repeats this guard, so without a cached activity they all
        // do nothing or return a default.
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("SetKeyEnable", new object[0]);
    }

    public void IsAdReady(string adName)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        // Fire-and-forget: any readiness answer from Java is not returned to C#.
        this.m_curActivity.Call("isAdReady", new object[]
        {
            adName
        });
    }

    public void OpenAd(string adName)
    {
        // Maps the incoming name to the adapter's ad type. Only the exact strings "banner"
        // (lowercase), "FullScreenVideo", "Insert" and "Native" are recognised; anything else,
        // including null or "Banner", falls through to "RewardVideo".
        string typesAD;
        if (adName == "banner")
        {
            typesAD = "Banner";
        }
        else if (adName == "FullScreenVideo")
        {
            typesAD = "FullScreenVideo";
        }
        else if (adName == "Insert")
        {
            typesAD = "Insert";
        }
        else if (adName == "Native")
        {
            typesAD = "Native";
        }
        else
        {
            typesAD = "RewardVideo";
        }
        // Asks the static adapter whether that type is ready and shows it only then; this step
        // uses AdAdapter directly, ahead of the activity null check below.
        if (PlatformAndroid.AdAdapter.CallStatic<bool>("IsReady", new object[]
        {
            typesAD
        }))
        {
            PlatformAndroid.AdAdapter.CallStatic("ShowAd", new object[]
            {
                typesAD
            });
        }
        // The original name, not the mapped type, is then passed to the activity's openAd, so with
        // a cached activity both sides receive the request whether or not the adapter showed an
        // ad.
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("openAd", new object[]
        {
            adName
        });
    }

    public void CloseAd(string adName)
    {
        // The raw name is sent to the adapter, not the mapped type that OpenAd uses, and then to
        // the activity as in OpenAd.
        PlatformAndroid.AdAdapter.CallStatic("CloseAd", new object[]
        {
            adName
        });
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("closeAd", new object[]
        {
            adName
        });
    }

    public void UseCDKey(string dhm)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("useCDKey", new object[]
        {
            dhm
        });
    }

    public int GetGiftCtrlFlagUse(int giftId)
    {
        if (this.m_curActivity == null)
        {
            return 0;
        }
        // The Java int result is passed through unchanged; with no activity the answer is 0.
        return this.m_curActivity.Call<int>("getGiftCtrlFlagUse", new object[]
        {
            giftId
        });
    }

    public void OpenExitGame()
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("openExitGame", new object[0]);
    }

    public string GetProjectId()
    {
        if (this.m_curActivity == null)
        {
            return "";
        }
        // The Java method called is GetObjId, not a name matching this wrapper.
        return this.m_curActivity.Call<string>("GetObjId", new object[0]);
    }

    public string GetGameList()
    {
        if (this.m_curActivity == null)
        {
            return "";
        }
        return this.m_curActivity.Call<string>("GetGameList", new object[0]);
    }

    public string GetChannel()
    {
        if (this.m_curActivity == null)
        {
            return "";
        }
        return this.m_curActivity.Call<string>("GetChannel", new object[0]);
    }

    public string GetSceneIndex()
    {
        if (this.m_curActivity == null)
        {
            // Unlike the other string getters, the fallback here is "1" rather than an empty
            // string.
            return "1";
        }
        return this.m_curActivity.Call<string>("SceneIndex", new object[0]);
    }
    //是否退出提示连入
    public bool IsSupportExit()
    {
        if (this.m_curActivity == null)
        {
            return false;
        }
        return this.m_curActivity.Call<bool>("isSupportExit", new object[0]);
    }

    //转移到支持活动的合集
    public void OpenActivityPage()
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("openActivity", new object[0]);
    }

    //转移到支持活动的合集公告
    public void OpenActivityNotice()
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("openActivityNotice", new object[0]);
    }

    //打开排行榜
    public void OpenRank()
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("openRank", new object[0]);
    }

    //打开用户协议
    public void OpenUserAgreement()
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("openUserAgreement", new object[0]);
    }

    /// <summary>
    /// All three OrderPay overloads call the same Java name orderPay, relying on Java overload
    /// resolution by arguments: one int, an int and a string, or two ints and a string.
    /// </summary>
    public void OrderPay(int payId)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("orderPay", new object[]
        {
            payId
        });
    }

    public void OrderPay(int payId, string userData)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("orderPay", new object[]
        {
            payId, userData
        });
    }

    public void OrderPay(int payId, int price, string userData)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("orderPay", new object[]
        {
            payId,
            price,
            userData,
        });
    }

    public bool IsMoreGameBtn()
    {
        if (this.m_curActivity == null)
        {
            return false;
        }
        return this.m_curActivity.Call<bool>("isMoreGameBtn", new object[0]);
    }

    public void OpenMoreGame()
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("openMoreGame", new object[0]);
    }

    public void TJCustomEvent(string eventId)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("TJCustomEvent", new object[]
        {
            eventId
        });
    }

    public void TJCustomEvent(string eventId, string label)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("TJCustomEvent", new object[]
        {
            eventId,
            label
        });
    }

    public void TJCustomEvent(string eventId, Dictionary<string, string> attributes)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        // A null map drops the event entirely rather than sending eventId alone.
        if (attributes == null)
        {
            return;
        }
        this.m_curActivity.Call("TJCustomEvent", new object[]
        {
            eventId, dicToMap(attributes)
        });
    }

    /// <summary>
    /// Builds a java.util.HashMap by calling put once per entry, and returns null off Android or
    /// for a null dictionary. For example, {"lvl":"3"} becomes a one-entry Java map lvl to 3.
    /// </summary>
    private static AndroidJavaObject dicToMap(Dictionary<string, string> dictionary)
    {
        if (Application.platform != RuntimePlatform.Android) return null;
        if (dictionary == null) return null;
        AndroidJavaObject res = new AndroidJavaObject("java.util.HashMap", new object[0]);
        foreach (var item in dictionary)
        {
            // put's return value, the previous mapping for that key, is requested as a string and
            // discarded.
            res.Call<string>("put", new object[] { item.Key, item.Value });
        }
        return res;
    }

    public void ShockPhone()
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("ShockPhone", new object[0]);
    }

    public void OnIconClicked(int id)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("OnIconClicked", new object[]
        {
            id
        });
    }

    public string GetIconURL(int id)
    {
        if (this.m_curActivity == null)
        {
            return "";
        }
        return this.m_curActivity.Call<string>("GetIconURL", new object[]
        {
            id
        });
    }

    public int GetIconCount()
    {
        if (this.m_curActivity == null)
        {
            return 0;
        }
        return this.m_curActivity.Call<int>("GetIconCount", new object[0]);
    }

    public void ApplicationExit()
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("ApplicationExit", new object[0]);
    }

    public void StartLevel(string level)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("startLevel", new object[]
        {
            level
        });
    }

    public void FinishLevel(string level, string score)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("finishLevel", new object[]
        {
            level,
            score
        });
    }

    public void FailLevel(string level, string score)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("failLevel", new object[]
        {
            level,
            score
        });
    }

    public void FinishName(string name)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("finishName", new object[]
        {
            name
        });
    }

    public void OpenFeedback()
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("OpenFeedback", new object[0]);
    }

    public void OpenAdYuanSheng(string nameAd, int width, int height, int x, int y)
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        // The size and position go as four ints in the order width, height, x, y, which must match
        // the Java method's parameters.
        this.m_curActivity.Call("openAdYuanSheng", new object[]
        {
            nameAd,
            width,
            height,
            x,
            y
        });
    }

    public bool IsAdBeOpenInLevel(string adName, int level)
    {
        if (this.m_curActivity == null)
        {
            return false;
        }
        return this.m_curActivity.Call<bool>("isAdBeOpenInLevel", new object[]
        {
            adName,
            level
        });
    }

    public void OpenPrivacyPolicy()
    {
        if (this.m_curActivity == null)
        {
            return;
        }
        this.m_curActivity.Call("OpenPrivacyPolicy", new object[0]);
    }
    /// <summary>
    /// Implements the Java listener interface named in the base constructor; Java calls onRewarded
    /// on this proxy.
    /// </summary>
    public class AdListener : AndroidJavaProxy
    {
        public static Action<bool> RewardAction;
        public AdListener() : base("com.galvitia.ad.AdListener")
        {
            UnityEngine.Debug.Log("AdListener init...");
        }
        public void onRewarded(bool state)
        {
            UnityEngine.Debug.Log("onRewarded...");
            // Invokes the RewardAction delegate held by MyAD_Video after a null check, so with no
            // handler the callback only logs; the state flag is not inspected.
            if (MyAD_Video.RewardAction != null)
            {
                MyAD_Video.RewardAction();
            }
        }
    }
    /// <summary>
    /// Always false on Android, whereas the iOS implementation reads the switch from IOSManager.
    /// </summary>
    public bool IsAudit()
    {
        return false;
    }
}
