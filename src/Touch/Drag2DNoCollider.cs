/*
 * Emits drag start, move and end positions for any left-button press anywhere on screen, with no
 * raycast or collider check. A press sets the local flag on and a release clears it. The
 * held-button stream skips until a press, stops at the release and resubscribes for the next drag.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.Touch
{
	/// <summary>
	/// オンマウスした時対象をドラッグ移動させる ※コライダー不要
	///
	///	使用法
	///	1. Rigidbody2D & Collider2Dを付けても無駄
	///	2. Hit判定しないのでcollider2D不要
	///	3. gameObjectにco-componentしない
	///	4. OnDragStart（等を）購読する
	///
	/// </summary>
	public class Drag2DNoCollider : MonoBehaviour, IObservableDragStart, IObservableDrag, IObservableDragEnd
	{
		Subject<Vector3> _StreamDragStart = new Subject<Vector3>();
		Subject<Vector3> _StreamDrag = new Subject<Vector3> ();
		Subject<Vector3> _StreamDragEnd = new Subject<Vector3>();

		void Start()
		{
			bool on = false;

			// Positions come straight from ScreenToWorldPoint without a Vector2 cast, so z is
			// whatever the main camera's conversion gives for screen depth 0.
			var streamDragStart = this.UpdateAsObservable()
				.Where (_ => Input.GetMouseButtonDown (0))
				.Do(_ => on = true)
				.Do (hit => _StreamDragStart.OnNext (Camera.main.ScreenToWorldPoint(Input.mousePosition)));


			var streamDragEnd = this.UpdateAsObservable().Where(_ => Input.GetMouseButtonUp(0))
				.Where(_ => on)
				.Do(pos => _StreamDragEnd.OnNext(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
				.Do(_ => on = false)
				.Select(_ => true);

			
			this.UpdateAsObservable().Where(_ => Input.GetMouseButton(0))
				.SkipUntil(streamDragStart).TakeUntil(streamDragEnd)
				.RepeatUntilDestroy(this)
				.Subscribe(pos => _StreamDrag.OnNext(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
				.AddTo(this.gameObject);
		}

		public IObservable<Vector3> OnDragStart()
		{
			return _StreamDragStart;
		}

		public IObservable<Vector3> OnDrag()
		{
			return _StreamDrag;
		}

		public IObservable<Vector3> OnDragEnd()
		{
			return _StreamDragEnd;
		}
	}
}
