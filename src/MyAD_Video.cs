/*
 * Wraps one named video ad. The constructor derives four event names and registers handlers for
 * them with EventManager, and CheckReady and ShowAD ask ADUtils to check or play the ad. The
 * handlers pass the resulting events on to the callbacks given by SetCallback, and isReady keeps
 * the last ready result. In test mode a ready success is dispatched locally at once, and the
 * static RewardAction lets game code fire play success for every created instance.
 */
using System;
using UnityEngine;

/// <summary>
/// MyAD_Video
/// 1: 视频广告ready
/// 2: 视频播放完成奖励
/// </summary>
public class MyAD_Video
{
    public bool isReady = false;
    public static bool isTest
    {
        get
        {
            return GameTest.isEnabled && GameTest.isTestAd;
        }
    }
    public static System.Action RewardAction;
    #region ADCallbackList

    Callback<bool> callbackPlayed;
    Callback<bool> callbackReady;

    #endregion

    #region Constructor

    /// <summary>
    /// For the name "reward" the four events are "reward_ready_success", "reward_ready_fail",
    /// "reward_video_success" and "reward_video_fail".
    /// </summary>
    public MyAD_Video(string name)
    {
        // Each instance adds its own handler, so invoking RewardAction dispatches the play-success
        // event of every instance built so far.
        RewardAction += SendPlaySucc;

        adName = name;

        // ready
        ADUtils.GetVidioReadyAdEventNames(adName, out eventNameReadySucc, out eventNameReadyFail);
        // play
        ADUtils.GetVidioPlayAdEventNames(adName, out eventNamePlaySucc, out eventNamePlayFail);

        //先清理一遍状态
        Destroy();

        //注册到EventManager中
        EventManager.GetInstance.AddEventListener(eventNameReadySucc, onReady);
        EventManager.GetInstance.AddEventListener(eventNameReadyFail, onReadyFail);

        EventManager.GetInstance.AddEventListener(eventNamePlaySucc, onFinish);
        EventManager.GetInstance.AddEventListener(eventNamePlayFail, onFail);
    }

    public void SetCallback(Callback<bool> cbReady, Callback<bool> cbPlayed)
    {
        callbackPlayed = cbPlayed;
        callbackReady = cbReady;
    }
    /// <summary>
    /// Destroy
    /// </summary>
    public void Destroy()
    {
        Debug.Log("MyAD Video Destroy : " + adName);
        callbackPlayed = null;
        callbackReady = null;
    }
    /// <summary>
    /// Removes the four handlers using the same names and method groups as at registration, so the
    /// removals match.
    /// </summary>
    ~MyAD_Video()
    {
        //在EventManager中清除
        EventManager.GetInstance.RemoveEventListener(eventNameReadySucc, onReady);
        EventManager.GetInstance.RemoveEventListener(eventNameReadyFail, onReadyFail);

        EventManager.GetInstance.RemoveEventListener(eventNamePlaySucc, onFinish);
        EventManager.GetInstance.RemoveEventListener(eventNamePlayFail, onFail);
    }
    #endregion

    #region Feature

    public void CheckReady()
    {
        Debug.Log("MyAD - Is Ready : " + adName);

        if (isTest == true)
        {
            // The dispatch is synchronous, so onReady runs before ADUtils.IsAdReady is even asked.
            EventManager.GetInstance.DispatchEvent(eventNameReadySucc);
        }

        ADUtils.IsAdReady(adName);
    }

    public void ShowAD()
    {
        Debug.Log("MyAD - Show Video : " + adName);

        // No mute handler is passed, so ADUtils mutes every AudioSource directly and ADManager
        // restores them on the video callback.
        ADUtils.OpenAdVideo(adName);
    }

    private void onReady(object o = null)
    {
        // Exceptions from the caller's callbacks are logged and kept from reaching
        // EventManager.DispatchEvent and its caller.
        try {
            isReady = true;
            Debug.Log("onReady - " + adName);
            if (callbackReady != null) callbackReady(true);
        }
        catch (Exception e) {
            Debug.Log("!!EXCEPTION!! - " + e.Message);
        }
    }

    private void onReadyFail(object o = null)
    {
        try {
            isReady = false;
            Debug.Log("onReadyFail - " + adName);
            if (callbackReady != null) callbackReady(false);
        }
        catch (Exception e) {
            Debug.Log("!!EXCEPTION!! - " + e.Message);
        }
    }

    /// <summary>
    /// Play results leave isReady as it was.
    /// </summary>
    private void onFinish(object o = null)
    {
        try {
            Debug.Log("onFinish - " + adName);
            if (callbackPlayed != null) callbackPlayed(true);
        }
        catch (Exception e) {
            Debug.Log("!!EXCEPTION!! - " + e.Message);
        }
    }

    private void onFail(object o = null)
    {
        try {
            Debug.Log("onFail - " + adName);
            if (callbackPlayed != null) callbackPlayed(false);
        }
        catch (Exception e) {
            Debug.Log("!!EXCEPTION!! - " + e.Message);
        }
    }
    #endregion

    #region Variable

    private string adName;
    private string eventNameReadySucc;
    private string eventNameReadyFail;
    private string eventNamePlaySucc;
    private string eventNamePlayFail;
    #endregion
    private void SendPlaySucc()
    {
        EventManager.GetInstance.DispatchEvent(eventNamePlaySucc);
    }
}
