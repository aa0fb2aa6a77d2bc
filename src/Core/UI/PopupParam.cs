/*
 * Carries one argument and four one-shot callbacks from the code that opens a popup to the popup
 * itself.
 */
using UnityEngine.Events;

namespace LansaNo.Core.UI
{

    /// <summary>
    /// 画面へ渡す引数を格納
    /// </summary>
    public class PopupParam
    {
        /// <summary>
        /// Holds one boxed value; a second SetParam call replaces it.
        /// </summary>
        private object _ArgmentObject { get; set; }
        public UIBase UIBase { get; set; }

        private UnityAction _CallbackOpen;
        private UnityAction _CallbackClose;
        private UnityAction _CallbackDecide;
        private UnityAction _CallbackCancel;
        /// <summary>
        /// Each setter replaces any earlier callback and returns this, so calls chain, e.g. new
        /// PopupParam().SetParam(3).SetDecide(f).
        /// </summary>
        public PopupParam SetOpen(UnityAction act)
        {
            _CallbackOpen = act;
            return this;
        }
        public PopupParam SetClose(UnityAction act)
        {
            _CallbackClose = act;
            return this;
        }
        public PopupParam SetDecide(UnityAction act)
        {
            _CallbackDecide = act;
            return this;
        }
        public PopupParam SetCancel(UnityAction act)
        {
            _CallbackCancel = act;
            return this;
        }

        /// <summary>
        /// 引数を登録
        /// </summary>
        /// <param name="obj">Object.</param>
        public PopupParam SetParam<T>(T obj)
        {
            _ArgmentObject = obj;
            return this;
        }

        /// <summary>
        /// 引数を取得
        /// </summary>
        /// <returns>The argment object.</returns>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public T GetParam<T>()
        {
            // Throws InvalidCastException when T differs from the stored type, and
            // NullReferenceException for a value-type T when nothing was set.
            return (T)_ArgmentObject;
        }

        /// <summary>イベント呼び出し、デリゲート破棄</summary>
        public void CallOpen()
        {
            _CallbackOpen?.Invoke();
            // Clearing after the call makes the callback fire at most once per setter call; later
            // calls do nothing until it is set again.
            _CallbackOpen = null;
        }
        /// <summary>イベント呼び出し、デリゲート破棄</summary>
        public void CallClose()
        {
            _CallbackClose?.Invoke();
            _CallbackClose = null;
        }
        /// <summary>イベント呼び出し、デリゲート破棄</summary>
        public void CallDecide()
        {
            _CallbackDecide?.Invoke();
            _CallbackDecide = null;
        }
        /// <summary>イベント呼び出し、デリゲート破棄</summary>
        public void CallCancel()
        {
            _CallbackCancel?.Invoke();
            _CallbackCancel = null;
        }
    }
}
