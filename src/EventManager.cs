/*
 * Holds one global table from event name to delegate. AddEventListener merges listeners into one
 * multicast delegate per name, and DispatchEvent invokes that delegate with an optional sender.
 * RemoveEventListener drops the entry once its last listener is gone. Lookup is a linear search by
 * name, and unknown names are ignored on dispatch.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// EventManager类是观察者模式的核心
/// 观察者模式又称发布-订阅模式
/// 订阅者(xxxView) -> 第三方(EventManager)  <-  发布者(某数据模块数据)
/// </summary>
public class EventManager
{
    EventManager()
    {
    }
    /// <summary>
    /// 回调类型集合
    /// </summary>
    List<EventArg> callbackList = new List<EventArg>();
    /// <summary>
    /// 单例
    /// </summary>
    static EventManager eventManager = new EventManager();
    /// <summary>
    /// 单例访问
    /// </summary>
    public static EventManager GetInstance
    {
        get { return eventManager; }
    }

    /// <summary>
    /// 添加事件
    /// </summary>
    /// <param name="eventName">事件名</param>
    /// <param name="listener"></param>
    public void AddEventListener(string eventName, Event_CallBack listener)
    {
        EventArg arg = callbackList.Find((EventArg a) => { return a.ArgName == eventName; });
        if (arg == null)
        {
            arg = new EventArg();
            arg.ArgName = eventName;
            arg.CallBack = listener;

            callbackList.Add(arg);

            return;
        }
      
        // Removing first keeps a listener from being added twice, so repeated registration still
        // calls it once per dispatch.
        arg.CallBack -= listener;
        arg.CallBack += listener;
    }

    //删除事件
    public void RemoveEventListener(string eventName, Event_CallBack listener)
    {
        EventArg arg = callbackList.Find((EventArg a) => { return a.ArgName == eventName; });

        if (arg != null)
        {
            arg.CallBack -= listener;

            // Dropping empty entries keeps DispatchEvent from invoking a null delegate.
            if (arg.CallBack == null)
            {
                callbackList.Remove(arg);
            }
        }
    }

    //派发事件
    public void DispatchEvent(string eventName, object sender = null)
    {
        EventArg arg = callbackList.Find((EventArg a) => { return a.ArgName == eventName; });

        if (arg != null)
        {
            arg.CallBack(sender);
        }
    }

    //移除所有事件
    public void RemoveAllEvent()
    {
        // Passing each entry its whole delegate empties it, so the entry is removed; walking
        // backward keeps the remaining indices valid.
        for (int i = callbackList.Count - 1; i >= 0; i-- )
        {
            RemoveEventListener(callbackList[i].ArgName, callbackList[i].CallBack);
        }
    }
}
