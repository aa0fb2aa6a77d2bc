/*
 * Sets up a sample screen. A one-second timer feeds a rising counter into the subject that is
 * exposed as the score stream. Buttons run a chained fade, open two popups whose callbacks only
 * log, and run an empty handler.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LansaNo.App.Manager;
using LansaNo.Core;

namespace LansaNo.App.Sample
{
	public class SampleUI : MonoBehaviour, IObservableScore
	{
		[SerializeField]
		private Button _BtnFade;
		[SerializeField]
		private Button _BtnPopup;
		[SerializeField]
		private Button _BtnShare;
		[SerializeField]
		private Button _BtnPooler;

		private Subject<int> _StreamScore = new Subject<int>();

		//================================================== 関数(protected/private)

		//----------------------------------------- MonoBehaviour

		void Start()
		{
			var score = 0;
			// Emits once per second, so subscribers see 0, 1, 2 and onward. AddTo binds the timer
			// to this component, so it stops when the component is destroyed.
			Observable.Interval(TimeSpan.FromSeconds(1))
				.Subscribe(_ => _StreamScore.OnNext(score++))
				.AddTo(this);

			// Each fade starts from the previous one's completion callback. The order is a
			// half-second black out and black in, then a one-second white out and white in.
			_BtnFade.OnClickAsObservable()
				.Subscribe(_ => FadeManager.Instance.BlackOut(0.5f,
					() => FadeManager.Instance.BlackIn(0.5f,
					() => FadeManager.Instance.WhiteOut(1,
					() => FadeManager.Instance.WhiteIn(1)))));

			_BtnPopup.OnClickAsObservable()
				.Subscribe(_ => UIManager.Instance.Show(nameof(SamplePopup1)).SetClose(() => Debug.Log("ShowSamplePopup1 close")));

			_BtnShare.OnClickAsObservable()
				.Subscribe(_ => UIManager.Instance.Show(nameof(SamplePopup2)).SetDecide(() => Debug.Log("ShowSamplePopup2 decide")).SetCancel(() => Debug.Log("ShowSamplePopup2 cancel")).SetClose(() => Debug.Log("ShowSamplePopup2 close")));

			_BtnPooler.OnClickAsObservable()
				.Subscribe(_ => { });
		}

		//----------------------------------------- Interface

		IObservable<int> IObservableScore.ScoreObservable()
		{
			return _StreamScore;
		}
	}
}
