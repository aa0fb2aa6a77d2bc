/*
 * Declares a stream of double-click up events, each one carrying a Vector3.
 */
using System;
using UnityEngine;

namespace LansaNo.Touch
{
	public interface IObservableDoubleClickUp
	{
		IObservable<Vector3> OnDoubleClickUp();
	}
}
