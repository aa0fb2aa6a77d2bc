/*
 * Builds a one- or two-button message popup from the PopupParam read on each open. The left and
 * center buttons run Callback0 and the right button runs Callback1. Each click closes the popup
 * unless IsContinue is set, and it always plays the decide sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LansaNo.Core.UI;
using LansaNo.Core;
using System;
using LansaNo.Ext;
using LansaNo.App.Manager;
using LansaNo.Utility;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.App.Presenter
{
	// メッセージポップアップ
	public class MessagePopup : UIBase
	{
		// 表示タイプ
		public enum ShowType {
			One,	// ボタンが1つ
			Two,	// ボタンが2つ
		}

		// ポップアップに必要なパラメータ
		public class PopupParam
		{
			public ShowType ShowType{ get; set; }
			public string	Message{ get; set; }
			public string	BtnTextId0{ get; set; }
			public UnityAction Callback0{ get; set; }
			public string	BtnTextId1{ get; set; }
			public UnityAction Callback1{ get; set; }
			public bool		IsContinue{ get; set; }
		}
		
		// 1個表示
		public static PopupParam GetParamOne( string msg )
		{
			// BtnTextId values are text ids resolved through TextData when the popup opens.
			return new MessagePopup.PopupParam(){ ShowType = ShowType.One, Message =msg, BtnTextId0="Common_Ok" };
		}

		// 2個表示
		public static PopupParam GetParamTwo( string msg,string btnid0, string btnid1 )
		{
			return new MessagePopup.PopupParam(){ ShowType = ShowType.Two, Message =msg, BtnTextId0=btnid0, BtnTextId1=btnid1 };
		}

		[SerializeField]
		private Text _Text;

		[SerializeField]
		private Button _BtnLeft;

		[SerializeField]
		private Button _BtnRight;

		[SerializeField]
		private Button _BtnCenter;

		void Start()
		{
			// Shared by the open and click handlers; null blocks clicks until the next open sets
			// it.
			PopupParam param = null;
			// 開かれたら
            this.OnOpen().Subscribe(_ =>
            {
				param = _PopupParam.GetParam<PopupParam>();
				// Hides every button first so buttons from the previous type never stay visible.
				_BtnLeft.gameObject.SetActive(false);
				_BtnRight.gameObject.SetActive(false);
				_BtnCenter.gameObject.SetActive(false);
				_Text.text = param.Message;
				switch(param.ShowType)
				{
					case ShowType.One:
						_BtnCenter.gameObject.SetActive(true);
						_BtnCenter.gameObject.GetChildText().text = TextData.Get( param.BtnTextId0 );
					break;

					case ShowType.Two:
						_BtnLeft.gameObject.SetActive(true);
						_BtnLeft.gameObject.GetChildText().text = TextData.Get( param.BtnTextId0 );
						_BtnRight.gameObject.SetActive(true);
						_BtnRight.gameObject.GetChildText().text = TextData.Get( param.BtnTextId1 );
					break;
				}
			});

			// ボタンが押された時に
			{
				// Left and center never show together but map to the same callback; ThrottleFirst
				// drops clicks that come within ClickInterval of one already accepted.
				var clickCallback0 = _BtnLeft.OnClickAsObservable().Merge(_BtnCenter.OnClickAsObservable()).ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval)).Where(_ => param != null);
				clickCallback0.Subscribe(_ => 
				{
					// The callback runs before Close, so it still sees the popup open.
					param.Callback0?.Invoke();
					if(!param.IsContinue)
					{
						// Clearing param makes later clicks that arrive before the popup reopens
						// do nothing.
						param = null;
						Close();
					}
					PlaySeDecide();
				});
			}
			{
				var clickCallback1 = _BtnRight.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval)).Where(_ => param != null);
				clickCallback1.Subscribe(_ => 
				{
					param.Callback1?.Invoke();
					if(!param.IsContinue)
					{
						param = null;
						Close();
					}
					PlaySeDecide();
				});
			}
		}
    }
}
