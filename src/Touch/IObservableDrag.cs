/*
 * Declares a stream of drag events, one Vector3 for each event.
 */
using System;
using UnityEngine;

namespace LansaNo.Touch
{
	public interface IObservableDrag
	{
		IObservable<Vector3> OnDrag();
	}
}
