/*
 * Declares a stream of drag-end events, each one carrying a Vector3.
 */
using System;
using UnityEngine;

namespace LansaNo.Touch
{
	public interface IObservableDragEnd
	{
		IObservable<Vector3> OnDragEnd();
	}
}
