/*
 * Classifies each left-button press and release as a swipe in one of four directions or as a tap,
 * by comparing cursor positions in screen pixels. Five separate pipelines each pair every press
 * with the first release within ThresholdSenconds, and a later release yields nothing. A move of
 * at least ThresholdDistance is a swipe and a shorter one is a tap, so no release emits both.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.Touch
{
	/// <summary>
	/// スワイプ（フリック）とタップを検出する
	/// スワイプした（閾値を超えた）場合はTapUpをemitしない
	/// </summary>
	public class Swipe : MonoBehaviour, IObservableSwipeUp, IObservableSwipeDown, IObservableSwipeRight, IObservableSwipeLeft, IObservableTouchUp
	{
		[SerializeField]
		private float ThresholdSenconds = 1.0f;
		[SerializeField]
		private float ThresholdDistance = 100.0f;

		Subject<Unit> _StreamSwipeLeft = new Subject<Unit>();
		Subject<Unit> _StreamSwipeRight = new Subject<Unit>();
		Subject<Unit> _StreamSwipeDown = new Subject<Unit>();
		Subject<Unit> _StreamSwipeUp = new Subject<Unit>();
        Subject<Vector3>_StreamTapUp = new Subject<Vector3>();
		void Start()
		{
			var streamTouchBegin = this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonDown(0))
				.Select(_ => Input.mousePosition);
			// Each subscription starts its own timer, so the window is measured from the press
			// that subscribed it, and Take(1) keeps only that press's first release.
			var streamTouchEnd = this.UpdateAsObservable()
				.TakeUntil(Observable.Timer(TimeSpan.FromSeconds(ThresholdSenconds)))
				.Where(_ => Input.GetMouseButtonUp(0))
				.Select(_ => Input.mousePosition)
				.Take(1);

			// v is start minus end, so its signs are reversed: moving from (500, 300) to (300,
			// 310) gives v (200, -10), squared length 40100 against 10000, horizontal, x ≥ 0, so
			// SwipeLeft.
			streamTouchBegin
				.SelectMany(startPos => streamTouchEnd.Select(endPos => startPos - endPos))
				.Where(v => v.sqrMagnitude >= ThresholdDistance * ThresholdDistance)
				.Where(v => Mathf.Abs(v.x) >= Mathf.Abs(v.y)) // 横方向
				.Where(v => v.x >= 0.0f)
				.Subscribe(_ => _StreamSwipeLeft.OnNext(Unit.Default));
			streamTouchBegin
				.SelectMany(startPos => streamTouchEnd.Select(endPos => startPos - endPos))
				.Where(v => v.sqrMagnitude >= ThresholdDistance * ThresholdDistance)
				.Where(v => Mathf.Abs(v.x) >= Mathf.Abs(v.y)) // 横方向
				.Where(v => v.x < 0.0f)
				.Subscribe(_ => _StreamSwipeRight.OnNext(Unit.Default));

			// Screen y grows upward, so a positive v.y means the cursor moved down; ties where |x|
			// equals |y| count as horizontal.
			streamTouchBegin
				.SelectMany(startPos => streamTouchEnd.Select(endPos => startPos - endPos))
				.Where(v => v.sqrMagnitude >= ThresholdDistance * ThresholdDistance)
				.Where(v => Mathf.Abs(v.x) < Mathf.Abs(v.y)) // 縦方向
				.Where(v => v.y >= 0.0f)
				.Subscribe(_ => _StreamSwipeDown.OnNext(Unit.Default));
			streamTouchBegin
				.SelectMany(startPos => streamTouchEnd.Select(endPos => startPos - endPos))
				.Where(v => v.sqrMagnitude >= ThresholdDistance * ThresholdDistance)
				.Where(v => Mathf.Abs(v.x) < Mathf.Abs(v.y)) // 縦方向
				.Where(v => v.y < 0.0f)
				.Subscribe(_ => _StreamSwipeUp.OnNext(Unit.Default));

			// Zero movement counts as a tap, and the position is read when the release arrives, so
			// it is the release point.
			streamTouchBegin
				.SelectMany(startPos => streamTouchEnd.Select(endPos => startPos - endPos))
				.Where(v => v.sqrMagnitude < ThresholdDistance * ThresholdDistance)
                .Subscribe(_ => _StreamTapUp.OnNext(Input.mousePosition));
		}

		IObservable<Unit> IObservableSwipeLeft.OnSwipeLeft()
		{
			return _StreamSwipeLeft;
		}

		IObservable<Unit> IObservableSwipeRight.OnSwipeRight()
		{
			return _StreamSwipeRight;
		}

		IObservable<Unit> IObservableSwipeDown.OnSwipeDown()
		{
			return _StreamSwipeDown;
		}

		IObservable<Unit> IObservableSwipeUp.OnSwipeUp()
		{
			return _StreamSwipeUp;
		}

		IObservable<Vector3> IObservableTouchUp.OnTouchUp()
		{
			return _StreamTapUp;
		}
	}
}
