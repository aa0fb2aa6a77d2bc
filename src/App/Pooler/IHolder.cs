/*
 * Pooled holders expose an activation stream of Param and a Finish call.
 */
using System;

namespace LansaNo.App.Pooler
{
	public interface IHolder
	{
		IObservable<Param> ActivateObservable();
		void Finish();
	}
}
