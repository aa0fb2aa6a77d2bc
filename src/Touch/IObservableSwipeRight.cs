/*
 * Declares a stream of swipe-right events; Unit carries no data, only the event itself.
 */
using System;
using UniRx;

namespace LansaNo.Touch
{
	public interface IObservableSwipeRight
	{
		IObservable<Unit> OnSwipeRight();
	}
}
