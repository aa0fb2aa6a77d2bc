/*
 * Opens popups by name through StreamPopup. Show wraps the name with a parameter object, creating
 * an empty one when none is given, and pushes the pair to current subscribers. It then returns the
 * parameter so callers can chain setters on it.
 */
using UnityEngine;
using UnityEngine.Events;
using UniRx;
using LansaNo.Ext;
using LansaNo.Utility;

namespace LansaNo.Core.UI
{
    /// <summary>
    /// ゲームポップアップシステム
    /// </summary>
    public abstract class PopupSystem : Singleton<PopupSystem>
    {
		public Subject<Param2<string, PopupParam>> StreamPopup { get; } = 
			new Subject<Param2<string, PopupParam>>();

        /// <summary>
        /// ポップアップを表示する
        /// </summary>
        /// <param name="name">ポップアップ名</param>
        /// <param name="param">ポップアップ引数</param>
        public PopupParam Show(string name, PopupParam param = null)
        {
            param = param ?? new PopupParam();

			StreamPopup.OnNext(new Param2<string, PopupParam>(name, param));

			return param;
        }
    }
}
