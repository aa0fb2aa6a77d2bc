/*
 * Declares a stream of swipe-up events; Unit carries no data, only the event itself.
 */
using System;
using UniRx;

namespace LansaNo.Touch
{
	public interface IObservableSwipeUp
	{
		IObservable<Unit> OnSwipeUp();
	}
}
