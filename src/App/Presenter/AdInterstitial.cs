/*
 * Counts down completed games between interstitial slots. Each transition to Complete decrements a
 * saved counter, and once it is at or below zero it is reset to the configured interval and the
 * save is written.
 */
using UnityEngine;
using UniRx;
using LansaNo.Core;
using LansaNo.App.Manager;
using LansaNo.Data;

namespace LansaNo.App.Presenter
{
	public class AdInterstitial : MonoBehaviour
	{
		[SerializeField]
		DataSystem _DataSystem;

		void Start()
		{
			var gameController = Singleton<GameController>.Instance;
			var save = SaveManager.Instance;

			if (gameController == null) return;

			gameController.OnStatusObservable()
				.Where(x => x == GameStatus.Complete)
				.Subscribe(_ =>
				{
					save.Game.Ad.InterstitialCount--;

					// With an interval of 3 the counter goes 2, 1, 0 and resets on the third
					// completion; the decrements in between are not saved here.
					if (save.Game.Ad.InterstitialCount <= 0)
					{
						save.Game.Ad.InterstitialCount = _DataSystem.AdInterstitialInterval;
						save.Save();
					}
				})
				.AddTo(this);
		}
	}
}
