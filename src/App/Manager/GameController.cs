/*
 * Holds the game's current status in a reactive property that other components observe, and routes
 * the Init status to Startup, Top or Play depending on the static Transition value. Start
 * subscribes one handler per status, and the Init handler sets the next status itself. It then
 * resets Transition to None, so a later Init goes straight to Play. IsPlayable is true only while
 * the status is Play. Awake destroys any extra controller so only the registered instance remains.
 */
using UnityEngine;
using UniRx;
using LansaNo.Core;

namespace LansaNo.App.Manager
{
	/// <summary>
	/// ゲーム領域一括管理
	/// </summary>
	[DisallowMultipleComponent]
	public class GameController : Singleton<GameController>
	{
		public enum TransitionType
		{
			None,
			Top,
			Startup,
		}

		/// <summary>
		/// Being static, the value outlives any one controller instance; it starts as Top so the
		/// first Init can show the top screen.
		/// </summary>
		public static TransitionType Transition { get; set; } = TransitionType.Top;
		/// <summary>
		/// ReactiveProperty publishes only when the value changes and hands its current value to
		/// each new subscriber.
		/// </summary>
		ReactiveProperty<GameStatus> _StatusStream { get; } = new ReactiveProperty<GameStatus>();

		/// <summary>
		/// サーバー確認ステータス中 or Gameoverキャンセル処理中）
		/// </summary>
		public bool IsPlayable
		{
			get
			{
				return _StatusStream.Value == GameStatus.Play;
			}
		}

		/// <summary>
		/// 陣緣のNo（内部管理なので順番は紨付かない。シード値）
		/// </summary>
		public int StageNo { get; set; }
		/// <summary>
		/// 陣緣のNo（表示するので採番紨付き。シード値）
		/// </summary>
		public int StageDisplayNo { get; set; }
		public GameMode Mode { get; set; }

		#region UnityMethod
		void Awake()
		{
			// A controller that is not the registered singleton instance destroys its own
			// GameObject.
			if (Singleton<GameController>.Instance != this)
			{
				Destroy(gameObject);
			}
		}

		void Start()
		{
			_StatusStream
				.Where(s => s == GameStatus.Init)
				.Subscribe(_ =>
				{
					Debug.Log("GameStatus Init");
					switch (Transition)
					{
						case TransitionType.Startup:
							_StatusStream.Value = GameStatus.Startup;
							break;
						case TransitionType.Top:
							// With at most one saved stage the top screen is skipped: a Count of 1
							// goes to Play, while a Count of 2 shows Top.
							if (Manager.SaveManager.Instance.Game.Stages.Count <= 1)
							{
								_StatusStream.Value = GameStatus.Play;
							}
							else
							{
								_StatusStream.Value = GameStatus.Top;
							}
							break;
						case TransitionType.None:
							_StatusStream.Value = GameStatus.Play;
							break;

					}
					// Cleared after routing, so every later Init goes to Play unless something
					// sets Transition again.
					Transition = TransitionType.None;
				});
			_StatusStream
				.Where(s => s == GameStatus.Top)
				.Subscribe(_ =>
				{
					Debug.Log("GameStatus Top");
				});
			_StatusStream
				.Where(s => s == GameStatus.Startup)
				.Subscribe(_ =>
				{
					Debug.Log("GameStatus Startup");
				});
			_StatusStream
				.Where(s => s == GameStatus.Play)
				.Subscribe(_ =>
				{
					Debug.Log("GameStatus Play");
				});
			_StatusStream
				.Where(s => s == GameStatus.GameOver)
				.Subscribe(_ =>
				{
					Debug.Log("GameStatus GameOver");
				});
			_StatusStream
				.Where(s => s == GameStatus.Complete)
				.Subscribe(_ =>
				{
					Debug.Log("GameStatus Complete");
				});
		}
		#endregion

		/// <summary>
		/// ステータス設定
		/// </summary>
		/// <param name="status"></param>
		public void SetStatus(GameStatus status)
		{
			// Setting the status it already has raises no notification, because the property
			// publishes only changes.
			_StatusStream.Value = status;
		}

		/// <summary>
		/// ステータスOb
		/// </summary>
		/// <returns></returns>
		public System.IObservable<GameStatus> OnStatusObservable()
		{
			// Exposed as IObservable so callers can subscribe but not set the value; a new
			// subscriber receives the current status at once.
			return _StatusStream;
		}
	}
}
