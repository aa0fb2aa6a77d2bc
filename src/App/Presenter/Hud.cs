/*
 * Drives the in-game HUD from the game controller's status stream. The retry button is visible in
 * every status except Top, and the HUD's canvas group accepts input only during Play. On Complete,
 * the retry button is disabled and its trigger animation runs.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.App.Manager;
using LansaNo.Core;

namespace LansaNo.App.Presenter
{
    public class Hud : MonoBehaviour
    {
        [SerializeField]
        private Button _BtnRetry;
        [SerializeField]
        private CanvasGroup _StageNumber;

        private void Start()
        {
            var cg = GetComponent<CanvasGroup>();
            var game = Singleton<GameController>.Instance;
            var stage = GetComponentInParent<Scene.Stage>();

            game.OnStatusObservable()
                .Subscribe(x => _BtnRetry.gameObject.SetActive(x != GameStatus.Top));

            game.OnStatusObservable()
                .Subscribe(x => cg.interactable = x == GameStatus.Play);

            game.OnStatusObservable()
                .Where(x => x == GameStatus.Complete)
                .Subscribe(_ =>
                {
                    _BtnRetry.enabled = false;
                    AnimationUtil.ActionTrigger(_BtnRetry.gameObject);
                });

            // Take(1) lets only the first click through, so this HUD reloads the stage at most
            // once. MyAD_Plaque.ShowAD is called with the stage's level id before the reload.
            _BtnRetry.OnClickAsObservable()
                .Take(1)
                .Subscribe(_ =>
                {
                    MyAD_Plaque.ShowAD("restart_game", stage.levelId);

                    stage.OnReload();
                });
        }
    }
}
