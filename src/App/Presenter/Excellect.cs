/*
 * Opens this panel when the game reaches Complete, closes it two seconds later, and moves the game
 * to Result once it closes.
 */
using UniRx;
using UnityEngine;
using LansaNo.App.Manager;
using LansaNo.App.Scene;
using LansaNo.Core;
using LansaNo.Core.UI;

namespace LansaNo.App.Presenter
{
	public class Excellect : UIBase
	{
		private void Start()
		{
			var gameController = Singleton<GameController>.Instance;
			var stage = GetComponentInParent<Stage>();

			gameController.OnStatusObservable()
				.Where(x => x == GameStatus.Complete)
				.Subscribe(_ =>
				{
					Open();
				})
				.AddTo(this);

			gameController.OnStatusObservable()
				.Where(x => x == GameStatus.Complete)
				.Delay(System.TimeSpan.FromSeconds(2))
				.Subscribe(_ =>
				{
					Close();
				})
				.AddTo(this);

			// Close emits PostClose before its fade ends, so Result is set as the fade starts,
			// about two seconds after Complete.
			OnClose()
				.Subscribe(_ =>
				{
					Singleton<GameController>.Instance.SetStatus(GameStatus.Result);
				});
		}
	}
}
