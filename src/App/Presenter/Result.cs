/*
 * Runs the stage results screen, which opens when the game status becomes Result. Each open starts
 * a rain effect, hides Start for two seconds and opens ads. Start sets Play and closes the screen.
 * Closing goes to Reward when the current mode's skin ad on the stage is ready, and otherwise
 * advances the stage. Skin changes scene without closing.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.App.Manager;
using LansaNo.App.Scene;
using LansaNo.Core;
using LansaNo.Core.Effect;
using LansaNo.Core.UI;

namespace LansaNo.App.Presenter
{
    public class Result : UIBase
    {
        [SerializeField]
        private Button _BtnStart;
        [SerializeField]
        private Button _BtnSkin;

        private void Start()
        {
            var stage = GetComponentInParent<Stage>();
            var game = Singleton<GameController>.Instance;

            game.OnStatusObservable()
                .Where(x => x == GameStatus.Result)
                .Subscribe(_ => Open())
                .AddTo(this);

            // Shared by both buttons and every open. Each open adds a one-shot subscriber, so a
            // single press reaches every effect not yet stopped.
            var stopEffectStream = new Subject<Unit>();

            Action startRainEft = () =>
            {
                if (!IsShow) return;

                var eft = EffectManager.Instance.Activate(EffectType.Rain, transform.position, transform.rotation, null);

                var ps = eft.GetComponentInChildren<ParticleSystem>();

                // The first press of Start or Skin after this open hides the effect, only if its
                // particles are still active. OnFinished runs first so the effect's finish handlers
                // still fire.
                stopEffectStream
                    .Take(1)
                    .Where(_ => ps.gameObject.activeSelf)
                    .Subscribe(_ =>
                    {
                        var effectBase = eft.GetComponentInChildren<EffectBase>();

                        if (effectBase != null) effectBase.OnFinished?.Invoke();

                        eft.gameObject.SetActive(false);
                    });

                // Two seconds after starting, particle emission stops if the particles are still
                // active. AddTo ties this to the component's lifetime.
                Observable.ReturnUnit()
                    .Delay(TimeSpan.FromSeconds(2))
                    .Where(_ => ps.gameObject.activeSelf)
                    .Take(1)
                    .Subscribe(__ => ps.Stop())
                    .AddTo(this);
            };

            _BtnStart.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    stopEffectStream.OnNext(Unit.Default);

                    game.SetStatus(GameStatus.Play);

                    Close();
                });

            OnOpen()
                .Subscribe(_ =>
                {
                    Debug.Log("---- 打开结算界面 ----");

                    startRainEft();

                    UIManager.IsAds = false;

                    GameController.Transition = GameController.TransitionType.None;

                    _BtnStart.gameObject.SetActive(false);
                    // Invoke calls showStartbtn by name after 2 seconds, the same delay used
                    // before the rain stops.
                    Invoke("showStartbtn", 2f);

                    ADUtils.OpenAd("Insert");
                    ADUtils.OpenAd("Native");
                });

            OnClose()
                .Subscribe(_ =>
                {
                    ADUtils.CloseAd("Native");

                    // Bonus mode checks the special-skin ad and Normal mode checks the normal-skin
                    // ad. Any other mode, or an ad that isn't ready, goes to stage.OnNext.
                    if (game.Mode == GameMode.Bonus && stage.myAD_SpecialSkin.isReady)
                    {
                        game.SetStatus(GameStatus.Reward);
                    }
                    else if (game.Mode == GameMode.Normal && stage.myAD_NormalSkin.isReady)
                    {
                        game.SetStatus(GameStatus.Reward);
                    }
                    else
                    {
                        stage.OnNext();
                    }
                });

            _BtnSkin.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    stopEffectStream.OnNext(Unit.Default);
                    // Close is not called here, so the Reward-or-next-stage choice does not run.
                    // The scene is named by the Skin type's name.
                    Singleton<SceneManager>.Instance.Change(typeof(Skin).Name, false);

                    ADUtils.CloseAd("Native");
                });
        }


        void showStartbtn()
        {
            _BtnStart.gameObject.SetActive(true);
        }
    }
}
