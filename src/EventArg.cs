using System;

/// <summary>
/// One entry per event name; CallBack is a multicast delegate holding every listener for it.
/// </summary>
public class EventArg : EventArgs
{
    /// <summary>
    /// 事件枚举类型
    /// </summary>
    public enum EventType
    {
        None,
        Video,
        Ready
    }

    /// <summary>
    /// 自定义事件名
    /// 根据事件名移除
    /// 根据事件名派发
    /// </summary>
    public string ArgName;

    /// <summary>
    /// 回调函数
    /// </summary>
    public Event_CallBack CallBack;
}
