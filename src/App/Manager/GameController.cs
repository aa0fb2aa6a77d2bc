using UnityEngine;
using UniRx;
using LansaNo.Core;

namespace LansaNo.App.Manager
{
	/// <summary>
	/// „Ç≤„Éº„É†È†òÂüü‰∏ÄÊã¨ÁÆ°ÁêÜ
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
		/// Static, so it outlives scene reloads. Init reads it once and then resets it to None.
		/// </summary>
		public static TransitionType Transition { get; set; } = TransitionType.Top;
		ReactiveProperty<GameStatus> _StatusStream { get; } = new ReactiveProperty<GameStatus>();

		/// <summary>
		/// „Çµ„Éº„Éê„ÉºÁ¢∫Ë™ç„Çπ„ÉÜ„Éº„Çø„Çπ‰∏≠ or Gameover„Ç≠„É£„É≥„Çª„É´Âá¶ÁêÜ‰∏≠Ôºâ
		/// </summary>
		public bool IsPlayable
		{
			get
			{
				return _StatusStream.Value == GameStatus.Play;
			}
		}

		/// <summary>
		/// Èô£Á∑£„ÅÆNoÔºàÂÜÖÈÉ®ÁÆ°ÁêÜ„Å™„ÅÆ„ÅßÈ†ÜÁï™„ÅØÁ¥®‰ªò„Åã„Å™„ÅÑ„ÄÇ„Ç∑„Éº„ÉâÂÄ§Ôºâ
		/// </summary>
		public int StageNo { get; set; }
		/// <summary>
		/// Èô£Á∑£„ÅÆNoÔºàË°®Á§∫„Åô„Çã„ÅÆ„ÅßÊé°Áï™Á¥®‰ªò„Åç„ÄÇ„Ç∑„Éº„ÉâÂÄ§Ôºâ
		/// </summary>
		public int StageDisplayNo { get; set; }
		public GameMode Mode { get; set; }

		#region UnityMethod
		void Awake()
		{
			// Duplicates are destroyed so only the singleton instance drives the status stream.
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
					// Init never stays Init. It resolves at once to Startup, Top or Play.
					switch (Transition)
					{
						case TransitionType.Startup:
							_StatusStream.Value = GameStatus.Startup;
							break;
						case TransitionType.Top:
							// With at most one saved stage, the title screen is skipped and play
							// begins directly.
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
					// Later Inits go straight to Play unless Transition is set again beforehand.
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
		/// „Çπ„ÉÜ„Éº„Çø„ÇπË®≠ÂÆö
		/// </summary>
		/// <param name="status"></param>
		public void SetStatus(GameStatus status)
		{
			// ReactiveProperty notifies only on change, so setting the current status again raises
			// nothing.
			_StatusStream.Value = status;
		}

		/// <summary>
		/// „Çπ„ÉÜ„Éº„Çø„ÇπOb
		/// </summary>
		/// <returns></returns>
		public System.IObservable<GameStatus> OnStatusObservable()
		{
			// New subscribers receive the current status at once, then each change.
			return _StatusStream;
		}
	}
}
