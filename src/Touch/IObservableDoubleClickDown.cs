/*
 * Declares a stream of double-click down events, each one carrying a Vector3.
 */
using System;
using UnityEngine;

namespace LansaNo.Touch
{
	public interface IObservableDoubleClickDown
	{
		IObservable<Vector3> OnDoubleClickDown();
	}
}
