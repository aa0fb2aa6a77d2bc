/*
 * Draws a full-screen black or white overlay whose alpha is animated over a given number of
 * seconds, and runs a callback when the animation ends. BlackIn, BlackOut, WhiteIn and WhiteOut
 * only set the fade state, duration, tint and callback. Update advances the elapsed time and alpha
 * each frame, and OnGUI paints a stretched 1x1 white texture tinted by _Color and _FadeAlpha.
 * IsTransition turns false when a fade-out starts and turns true again only once a fade-in has
 * finished.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace LansaNo.Core
{
	/// <summary>
	///	フェード管理(シーン遷移のフェードイン/アウト)
	/// </summary>
	public class FadeManager : Singleton<FadeManager>
	{
		// =============================================================================
		//	プロパティ
		// =============================================================================
		private enum Fade
		{
			None,
			FadeIn,
			FadeOut,

			Max
		}

		/// <summary>
		/// Cleared by BlackOut and set back to true by Update when a fade-in completes; its public
		/// setter lets other code change it too.
		/// </summary>
		public bool IsTransition { get; set; }
		public bool IsFading { get { return _IsFading; } }

		// =============================================================================
		//	変数
		// =============================================================================
		// フェード用画像
		private Texture2D _Texture = null;
		// フェードのAlpha値
		private float _FadeAlpha = 0f;

		// フェード状態
		private bool _IsFading = false;
		/// <summary>
		/// The last requested fade stays here after it finishes, so OnGUI keeps drawing the final
		/// alpha: 1 after a fade-out and 0 after a fade-in.
		/// </summary>
		private Fade _FadeState = Fade.None;
		private float _FadeSecMax = 0f;
		private float _FadeSec = 0f;
		// 終了時コールバック
		private UnityAction _CallbackFinished = null;

		// フェードカラー
		private float _Color = 0f;


		public void Awake()
		{
			// A second copy destroys itself, so only the object returned by Instance does the
			// fading.
			if (Instance != this)
			{
				Destroy(gameObject);	// インスタンスを削除
				return;
			}
			// DontDestroyOnLoad works only on root objects, so a copy placed as a child lives and
			// dies with its parent.
			if (transform.parent == null)
			{
				// DontDestroyOnLoadだとemptyに親を作っていないとダメみたい
				DontDestroyOnLoad(gameObject);
			}

			// One white pixel is enough, because OnGUI stretches it over the screen and GUI.color
			// supplies the tint.
			_Texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			_Texture.SetPixel(0, 0, Color.white);
			_Texture.Apply();

			// 遷移可能
			IsTransition = true;
		}

		/// <summary>
		///	フェード
		/// </summary>
		public void OnGUI()
		{
			if (_FadeState == Fade.None)
			{
				return;
			}

			// GUI.color multiplies the white texture, so a _Color of 0 gives black and 1 gives
			// white, at opacity _FadeAlpha.
			GUI.color = new Color(_Color, _Color, _Color, _FadeAlpha);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _Texture);
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void Update()
		{
			// 経過時間に応じて_FadeSecからフェードアルファ値を求める
			switch (_FadeState)
			{
				case Fade.FadeIn:
					{
						_FadeSec += Time.deltaTime;
						// Mathf.Lerp clamps its fraction to 0..1. With sec 0.5, after 0.25 s the
						// alpha is Lerp(1, 0, 0.5) = 0.5, and it stays at 0 once 0.5 s have
						// passed.
						_FadeAlpha = Mathf.Lerp(1f, 0f, _FadeSec / _FadeSecMax);
						break;
					}
				case Fade.FadeOut: 
					{
						_FadeSec += Time.deltaTime;
						_FadeAlpha = Mathf.Lerp(0f, 1f, _FadeSec / _FadeSecMax);
						break;
					}
			}

			// フェード処理が完了したら終了する
			if (_FadeSec >= _FadeSecMax )
			{
				// Once reached, this block also runs on every later frame, because _FadeSec keeps
				// growing. Before any fade has started, both values are 0, so it runs then as
				// well.
				_IsFading = false;

				switch (_FadeState)
				{
					case Fade.FadeIn:
						IsTransition = true;
						break;
				}

				// 終了コールバックがあったら実行する
				if (_CallbackFinished != null)
				{
					_CallbackFinished();
					// If the callback started a new fade, _IsFading is true again and that fade's
					// callback is kept. Otherwise the callback is cleared, so it fires only once.
					if (_IsFading == false) _CallbackFinished = null;
				}
			}
		}


		/// <summary>
		/// 黒イン
		/// </summary>
		/// <param name="sec">フェードにかかる秒数</param>
		/// <param name="func">完了後に呼ばれるコールバック</param>
		public void BlackIn(float sec, UnityAction func = null)
		{
			_Color = 0;

			// Asking for a fade-in that has already finished does not replay it; the callback runs
			// at once instead.
			if (_FadeState == Fade.FadeIn && _IsFading == false)
			{
				if (func != null) func.Invoke();
				return;
			}
			_FadeState = Fade.FadeIn;
			_FadeSec = 0;
			_FadeSecMax = sec;
			_CallbackFinished = func;
			_IsFading = true;
		}

		/// <summary>
		/// 黒アウト
		/// </summary>
		/// <param name="sec">フェードにかかる秒数</param>
		/// <param name="func">完了後に呼ばれるコールバック</param>
		public void BlackOut(float sec, UnityAction func = null)
		{
			_Color = 0;

			if (_FadeState == Fade.FadeOut && _IsFading == false)
			{
				if (func != null) func.Invoke();
				return;
			}
			_FadeState = Fade.FadeOut;
			_FadeSec = 0;
			_FadeSecMax = sec;
			_CallbackFinished = func;
			_IsFading = true;
			// Transitions stay blocked until a later fade-in completes in Update.
			IsTransition = false;
		}

		/// <summary>
		/// 白イン
		/// </summary>
		/// <param name="sec">フェードにかかる秒数</param>
		/// <param name="func">完了後に呼ばれるコールバック</param>
		public void WhiteIn(float sec, UnityAction func = null)
		{
			BlackIn(sec, func);

			// This is set after BlackIn, because BlackIn forces _Color to 0. In the
			// already-faded-in case, the callback has run before this line.
			_Color = 1;
		}

		/// <summary>
		/// 白アウト
		/// </summary>
		/// <param name="sec">フェードにかかる秒数</param>
		/// <param name="func">完了後に呼ばれるコールバック</param>
		public void WhiteOut(float sec, UnityAction func = null)
		{
			BlackOut(sec, func);

			_Color = 1;
		}
	}
}
