/*
 * Top screen that opens when the game status becomes Top and closes on Play. The start button sets
 * Play one frame after a press, and the skin button switches to the Skin scene. Both buttons work
 * only after the screen has opened at least once.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using LansaNo.App.Manager;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.App.Scene;

namespace LansaNo.App.Presenter
{
    /// <summary>
    /// トップ画面
    /// </summary>
    public class Top : UIBase
	{
		[SerializeField] private Button _BtnStart;
		[SerializeField] private Button _BtnSkin;

		void Start()
		{
			bool isActive = false;
			OnOpen()
				.Subscribe(_ => 
				{
					isActive = true;
				});

			var game = Singleton<GameController>.Instance;
			game
				.OnStatusObservable()
				.Where(x=>x == GameStatus.Top)
				.Subscribe(_ =>
				{
					Open();
				});
			game
				.OnStatusObservable()
				.Where(x => x == GameStatus.Play)
				.Subscribe(_ =>
				{
					Close();
				});

			_BtnStart
				.OnPointerDownAsObservable()
				.DelayFrame(1)
				.Where(_ => isActive)
				.Subscribe(__ =>
				{
					// Setting Play also triggers this screen's own Close subscription.
					game.SetStatus(GameStatus.Play);
				});

			_BtnSkin
				.OnClickAsObservable()
				.Where(_ => isActive)
				.Subscribe(__ => 
				{
					Singleton<SceneManager>.Instance.Change(typeof(Skin).Name, false);
				});
		}
	}
}
