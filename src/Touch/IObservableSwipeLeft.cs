/*
 * Declares a stream of swipe-left events; Unit carries no data, only the event itself.
 */
using System;
using UniRx;

namespace LansaNo.Touch
{
	public interface IObservableSwipeLeft
	{
		IObservable<Unit> OnSwipeLeft();
	}
}
