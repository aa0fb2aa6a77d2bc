/*
 * Animator helpers: one fires the "Action" trigger, the other gives an observable that waits for a
 * state to finish.
 */
using UnityEngine;
using System;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.App.Presenter
{
	public static class AnimationUtil
	{
		public static void ActionTrigger( GameObject go )
		{
			var anim = go.GetComponent<Animator>();
			anim.SetTrigger( "Action" );
		}

		public static IObservable<Unit> Wait(GameObject go, string stateName, int layerIndex = 0)
		{
			var anim = go.GetComponent<Animator>();
			// Checked every Update. It emits once and completes on the first frame where the given
			// state is current and its normalized time has reached 1, meaning one full play.
			return go.UpdateAsObservable()
				.Where(_ => anim.GetCurrentAnimatorStateInfo(layerIndex).IsName(stateName))
				.Where(_ => anim.GetCurrentAnimatorStateInfo(layerIndex).normalizedTime >= 1)
				.Take(1);
		}
	}
}
