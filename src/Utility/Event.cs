using UnityEngine.Events;

namespace LansaNo.Utility {
    /// <summary>
    /// イベント
    /// </summary>
    public class Event<T> : UnityEvent<T> {
    }
    /// <summary>
    /// 引数なしイベント
    /// </summary>
    public class Event : UnityEvent {
    }
}
