/*
 * At start, sets the review flag when the displayed stage number is in the data asset's
 * ReviewStageNo list. It then logs "Open Review" each time the status becomes Complete while that
 * flag is still set.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using LansaNo.App.Manager;
using LansaNo.Core;
using LansaNo.Data;

namespace LansaNo.App.Presenter
{
    public class Review : MonoBehaviour
    {
        [SerializeField]
        private DataSystem _DataSystem;

        private void Start()
        {
            var game = Singleton<GameController>.Instance;
            var stageNo = game.StageDisplayNo;

            UIManager.Instance.IsShowReview = _DataSystem.ReviewStageNo.Any(x => x == stageNo);

            game.OnStatusObservable()
                .Where(x => x == GameStatus.Complete)
                .Where(_ => UIManager.Instance.IsShowReview)
                .Subscribe(_ => Debug.Log("Open Review"));
        }
    }
}
