/*
 * Emits the raw cursor pixel position on every frame that the left button stays held after a
 * threshold has passed since a press, and stops at release.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.Touch
{
	public class LongTap : MonoBehaviour, IObservableLongTap
	{
		[SerializeField]
		private float _ThresholdSenconds = 1.0f;

		Subject<Vector3> _StreamLongTap = new Subject<Vector3>();

		void Start()
		{
			var streamTouchEnd = this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonUp(0));

			// SelectMany starts a separate timer for each press; with 1.0 seconds and a 1.5 second
			// hold, roughly the last half second emits.
			var streamOvertime = this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonDown(0))
				.SelectMany(_ => Observable.Timer(TimeSpan.FromSeconds(_ThresholdSenconds)) )
				.Where(_ => true);

			this.UpdateAsObservable().Where(_ => Input.GetMouseButton(0))
				.SkipUntil(streamOvertime)
				.TakeUntil(streamTouchEnd)
				.RepeatUntilDestroy(this)
				.Subscribe(_ => _StreamLongTap.OnNext(Input.mousePosition));
		}

		IObservable<Vector3> IObservableLongTap.OnLongTap()
		{
			return _StreamLongTap;
		}
	}
}
