/*
 * Calls a callback once after a delay. It then destroys either the temporary GameObject it created
 * or only itself.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LansaNo.Utility {
    public class Timer : MonoBehaviour {
        private float _Timer;
        private UnityAction _Callback = null;
        private bool _IsDestroyGo;

        private void Start() {
        }

        private void Update() {
            // The callback fires in the first frame in which the remaining time reaches 0 or
            // below. A delay of 0 or less fires on the first Update.
            _Timer -= Time.deltaTime;
            if (_Timer <= 0) {
                _Callback();
                // Only the Set overload without a GameObject creates a host object, so only that
                // host is removed. When the component is attached to an existing object, only the
                // component is removed.
                if(_IsDestroyGo) Destroy(gameObject);
                else Destroy(this);
            }
        }

        /// <summary>
        /// Must be called before the first Update, because the callback is invoked without a check.
        /// Both Set overloads call it immediately after AddComponent.
        /// </summary>
        public void Call(float sec, UnityAction cb, bool isDestroyGo) {
            _Timer = sec;
            _Callback = cb;
            _IsDestroyGo = isDestroyGo;
        }

        /// <summary>
        /// タイマーを作成します
        /// </summary>
        /// <param name="sec">秒数</param>
        /// <param name="cb">秒数を消化したあとコールバック</param>
        static public void Set(float sec, UnityAction cb) {
            new GameObject().AddComponent<Timer>().Call(sec, cb, true);
        }
        static public void Set(GameObject go, float sec, UnityAction cb) {
            go.AddComponent<Timer>().Call(sec, cb, false);
        }
    }
}
