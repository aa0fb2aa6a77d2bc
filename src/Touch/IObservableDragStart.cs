/*
 * Declares a stream of drag-start events, each one carrying a Vector3.
 */
using System;
using UnityEngine;

namespace LansaNo.Touch
{
	public interface IObservableDragStart
	{
		IObservable<Vector3> OnDragStart();
	}
}
