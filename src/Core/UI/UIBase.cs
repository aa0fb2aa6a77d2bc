/*
 * Base for popup and panel UIs. In Awake it finds its root, canvas group and canvas size,
 * subscribes to popup requests addressed by its class name, and wires optional close, decide and
 * cancel buttons. Open and Close toggle the root and fade the canvas group, and the popup
 * callbacks run when the fade ends. Every step is published on one stream that subclasses filter
 * through the On* observables. A static transition flag, shared by all instances, blocks button
 * input while any fade runs.
 */
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Ext;
using UniRx;
using LansaNo.Utility;

namespace LansaNo.Core.UI
{
	public class UIBase : MonoBehaviour
	{
		public enum OpenCloseType
		{
			PreOpen,
			PostOpen,
			PreClose,
			PostClose,
			Decide,
			Cancel,
		}

		protected GameObject _UI;
		protected CanvasGroup _CanvasGroup;
		protected Vector2 _CanvasSize;
		protected PopupParam _PopupParam = null;
		/// <summary>
		/// Fade length in seconds, used for both open and close.
		/// </summary>
		protected virtual float AnimSec { get; set; } = 0.3f;
		public virtual bool IsEnableBg { get { return true; } }
		public virtual bool IsBgMask { get { return true; } }
		public bool IsShow { get; set; }
		public int SiblingIndex { get { return transform.GetSiblingIndex(); } }
		public static bool IsTransition { get { return _IsTransition; } }
		private bool _IsIgnoreCloseSe;
		private Subject<OpenCloseType> _StreamOpenClose = new Subject<OpenCloseType>();
		/// <summary>
		/// Shared by every instance; it is set for the length of any fade.
		/// </summary>
		static bool _IsTransition = false;

		protected virtual void Awake()
		{
			// Uses this object if it is named after the concrete class; otherwise it uses a child
			// with that name.
			var popup = (gameObject.name.Equals(GetType().Name) ? gameObject : transform.Find(GetType().Name)?.gameObject);

			_UI = popup.FindEx("Root");
			_CanvasGroup = _UI.GetComponent<CanvasGroup>();

			// キャンバスサイズ取得
			var canvasScaler = popup.GetComponent<CanvasScaler>();
			if( canvasScaler == null ) canvasScaler = popup.GetComponentInParent<CanvasScaler>();
			// Without a CanvasScaler on the popup or above it, _CanvasSize stays zero.
			if( canvasScaler )
			{
				_CanvasSize = canvasScaler.referenceResolution;
			}

			// Popup
			Singleton<PopupSystem>.Instance.StreamPopup
				.Where(x => gameObject.activeInHierarchy)
				.Where(d => d.Param0.Equals(GetType().Name))
				.Select(d => d.Param1)
				.Subscribe(d =>
				{
					// Only requests naming this class get here, and only while the object is
					// active in the hierarchy. The parameter is kept so its open, close, decide
					// and cancel callbacks fire at the matching steps.
					_PopupParam = d;
					_PopupParam.UIBase = this;
					Open();
				})
				.AddTo(this);

			// 閉じるボタン
			var buttonClose = popup.FindObject("ButtonClose");
			if (buttonClose != null)
			{
				var buttonCloseButton = buttonClose.GetComponent<Button>();
				if (buttonCloseButton != null)
				{
					// Each button acts only while this UI is shown and no UIBase anywhere is
					// fading.
					buttonCloseButton
						.OnClickAsObservable()
						.Where(_ => IsShow)
						.Where(_ => !_IsTransition)
						.Subscribe(_ =>
						{
							Close();
						});
				}
			}

			// 決定ボタン
			var buttonDecide = popup.FindObject("ButtonDecide");
			if (buttonDecide != null)
			{
				var buttonDecideButton = buttonDecide.GetComponent<Button>();
				if (buttonDecideButton != null)
				{
					buttonDecideButton
						.OnClickAsObservable()
						.Where(_ => IsShow)
						.Where(_ => !_IsTransition)
						.Subscribe(_ =>
						{
							OnDecide();
						});
				}
			}

			// キャンセルボタン
			var buttonCancel = popup.FindObject("ButtonCancel");
			// An early return is harmless here because cancel wiring is the last step of Awake.
			if (buttonCancel == null) return;
			var buttonCancelButton = buttonCancel.GetComponent<Button>();
			if (buttonCancelButton == null) return;
			buttonCancelButton
				.OnClickAsObservable()
				.Where(_ => IsShow)
				.Where(_ => !_IsTransition)
				.Subscribe(_ =>
				{
					OnCancel();
				});
		}

		public void Open()
		{
			// PostOpen is emitted right after the fade starts, not when it ends; only the popup's
			// open callback waits for the fade.
			_StreamOpenClose.OnNext(OpenCloseType.PreOpen);
			IsShow = true;
			_UI.SetActive(true);
			_IsIgnoreCloseSe = false;
			OpenAnim(() =>
			{
				_PopupParam?.CallOpen();
			});
			PlaySeOpen();
			_StreamOpenClose.OnNext(OpenCloseType.PostOpen);
		}

		public void Close()
		{
			_StreamOpenClose.OnNext(OpenCloseType.PreClose);
			// IsShow drops at once so the buttons stop reacting. The root is deactivated and the
			// popup parameter released only when the fade completes.
			IsShow = false;
			CloseAnim(() =>
			{
				_UI.SetActive(false);
				_PopupParam?.CallClose();
				_PopupParam = null;
			});
			// Skipped when Decide or Cancel has already played its own sound. The flag is cleared
			// either way, so a later plain Close plays the close sound.
			if (_IsIgnoreCloseSe == false)
			{
				PlaySeClose();
			}
			_IsIgnoreCloseSe = false;
			_StreamOpenClose.OnNext(OpenCloseType.PostClose);
		}

		public virtual void OnDecide()
		{
			// The Decide event comes before the popup's decide callback, which runs before the
			// close begins.
			_StreamOpenClose.OnNext(OpenCloseType.Decide);
			_PopupParam?.CallDecide();
			PlaySeDecide();
			_IsIgnoreCloseSe = true;
			Close();
		}

		public virtual void OnCancel()
		{
			_StreamOpenClose.OnNext(OpenCloseType.Cancel);
			_PopupParam?.CallCancel();
			PlaySeCancel();
			_IsIgnoreCloseSe = true;
			Close();
		}

		protected virtual void OpenAnim(UnityEngine.Events.UnityAction cb)
		{
			if (_CanvasGroup != null)
			{
				// Start from transparent even if an earlier fade was cut short; a close still fading
				// is dropped, so it can't hide this open.
				LeanTween.cancel(_CanvasGroup.gameObject);
				_CanvasGroup.alpha = 0;
				_IsTransition = true;
				LeanTween.alphaCanvas(_CanvasGroup, 1, AnimSec).setOnComplete(() =>
				 {
					 cb?.Invoke();
					 _IsTransition = false;
				 });
			}
			else
			{
				cb?.Invoke();
			}
		}

		protected virtual void CloseAnim(UnityEngine.Events.UnityAction cb)
		{
			if (_CanvasGroup != null)
			{
				// Unlike OpenAnim, this does not cancel a running tween first.
				_IsTransition = true;
				LeanTween.alphaCanvas(_CanvasGroup, 0, AnimSec).setOnComplete(() =>
				 {
					 _CanvasGroup.alpha = 0;
					 cb?.Invoke();
					 _IsTransition = false;
				 });
			}
			else
			{
				cb.Invoke();
			}
		}

		/// <summary>
		/// Open and close are silent unless a subclass overrides these.
		/// </summary>
		protected virtual void PlaySeOpen()
		{
		}

		protected virtual void PlaySeClose()
		{
		}

		protected virtual void PlaySeDecide()
		{
			// Sound 0 is for decide and 1 for cancel; nothing plays if no SoundSystem instance
			// exists.
			Singleton<SoundSystem>.Instance?.PlaySe(0);
		}

		protected virtual void PlaySeCancel()
		{
			Singleton<SoundSystem>.Instance?.PlaySe(1);
		}

		/// <summary>
		/// Each of these views filters the one shared subject. The subject is hot, so subscribers
		/// see only events emitted after they subscribe.
		/// </summary>
		protected System.IObservable<OpenCloseType> OnOpen()
		{
			return _StreamOpenClose.Where(x => x == OpenCloseType.PostOpen);
		}


		protected System.IObservable<OpenCloseType> OnPreOpen()
		{
			return _StreamOpenClose.Where(x => x == OpenCloseType.PreOpen);
		}

		protected System.IObservable<OpenCloseType> OnClose()
		{
			return _StreamOpenClose.Where(x => x == OpenCloseType.PostClose);
		}

		protected System.IObservable<OpenCloseType> OnPreClose()
		{
			return _StreamOpenClose.Where(x => x == OpenCloseType.PreClose);
		}

		protected System.IObservable<OpenCloseType> OnDecideObservable()
		{
			return _StreamOpenClose.Where(x => x == OpenCloseType.Decide);
		}

		protected System.IObservable<OpenCloseType> OnCancelObservable()
		{
			return _StreamOpenClose.Where(x => x == OpenCloseType.Cancel);
		}

		public System.IObservable<OpenCloseType> OnOpenCloseObservable()
		{
			return _StreamOpenClose;
		}
	}
}
