/*
 * Declares a stream of double-touch up events, each one carrying a Vector3.
 */
using System;
using UnityEngine;

namespace LansaNo.Touch
{
	public interface IObservableDoubleTouchUp
	{
		IObservable<Vector3> OnDoubleTouchUp();
	}
}
