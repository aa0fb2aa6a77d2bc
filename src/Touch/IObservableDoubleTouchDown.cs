/*
 * Declares a stream of double-touch down events, each one carrying a Vector3.
 */
using System;
using UnityEngine;

namespace LansaNo.Touch
{
	public interface IObservableDoubleTouchDown
	{
		IObservable<Vector3> OnDoubleTouchDown();
	}
}
