/*
 * Declares a stream of swipe-down events; Unit carries no data, only the event itself.
 */
using System;
using UniRx;

namespace LansaNo.Touch
{
	public interface IObservableSwipeDown
	{
		IObservable<Unit> OnSwipeDown();
	}
}
