/*
 * Front end for analytics events and level tracking. Each call logs to the Unity console,
 * normalises its arguments and forwards to PlatformUtils.platform when one exists. Null scores
 * become empty strings, and an empty label falls back to the plain event call. StartLevel keeps a
 * running count of starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class TJUtils
{
    private static PlatformInterface platform
    {
        get
        {
            return PlatformUtils.platform;
        }
    }

    public static void TJCustomEvent(string eventId)
    {
        Debug.Log("TJManager: " + "打点" + eventId + " <<<<<<<< ");
        if (platform == null)
        {
            return;
        }
        platform.TJCustomEvent(eventId);
    }

    public static void TJCustomEvent(string eventId, string label)
    {
        // A null or empty label routes to the one-argument overload, so that overload's log line
        // is written and the platform sees only eventId.
        if (string.IsNullOrEmpty(label))
        {
            TJUtils.TJCustomEvent(eventId);
            return;
        }
        if (platform == null)
        {
            return;
        }
        platform.TJCustomEvent(eventId, label);
    }

    public static void TJCustomEvent(string eventId, Dictionary<string, string> map)
    {
        // Unlike the label overload, a null map drops the event with no log and no fallback.
        if (map == null)
        {
            return;
        }
        if (platform == null)
        {
            return;
        }
        platform.TJCustomEvent(eventId, map);
    }

    public static void StartLevel(string level)
    {
        // count starts at -1, so the first StartLevel logs count 0 and the second logs 1; nothing
        // here resets it.
        TJUtils.count++;
        Debug.Log(string.Concat(new object[]
        {
            "TJManager: ",
            "开始游戏 ",
            level,
            " -- count: ",
            TJUtils.count
        }));
        if (platform == null)
        {
            return;
        }
        platform.StartLevel(level);
    }

    public static void FinishLevel(string level, string score = null)
    {
        // A null score becomes "" so the log line and the platform always get a string; FailLevel
        // does the same.
        if (score == null)
        {
            score = "";
        }
        Debug.Log("TJManager: " + "结束游戏 " + level + " - score : " + score);
        if (platform == null)
        {
            return;
        }
        platform.FinishLevel(level, score);
    }

    public static void FailLevel(string level, string score = null)
    {
        if (score == null)
        {
            score = "";
        }
        Debug.Log("TJManager: " + "失败游戏 " + level + " - score : " + score);
        if (platform == null)
        {
            return;
        }
        platform.FailLevel(level, score);
    }

    public static void FinishName(string name)
    {
        Debug.Log("TJManager: " + "退出到合集主页");
        if (platform == null)
        {
            return;
        }
        platform.FinishName(name);
    }

    private static int count = -1;
}
