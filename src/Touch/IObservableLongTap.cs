/*
 * Declares a stream of long-tap events, each one carrying a Vector3.
 */
using System;
using UnityEngine;

namespace LansaNo.Touch
{
	public interface IObservableLongTap
	{
		IObservable<Vector3> OnLongTap();
	}
}
