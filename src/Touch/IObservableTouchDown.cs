/*
 * Declares a stream of touch-down events, each one carrying a Vector3.
 */
using System;
using UnityEngine;

namespace LansaNo.Touch
{
	public interface IObservableTouchDown
	{
		IObservable<Vector3> OnTouchDown();
	}
}
