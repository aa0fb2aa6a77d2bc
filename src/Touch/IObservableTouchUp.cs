/*
 * Declares a stream of touch-up events, each one carrying a Vector3.
 */
using System;
using UnityEngine;

namespace LansaNo.Touch
{
	public interface IObservableTouchUp
	{
		IObservable<Vector3> OnTouchUp();
	}
}
