/*
 * Turns left-button input into drag start, move and end streams for this object, and a drag begins
 * only when a 2D raycast from the main camera through the cursor hits this object's own collider.
 * Start links a start stream and an end stream through the local flag on. A held-button stream
 * opens on start, closes on end and resubscribes for the next drag.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.Touch
{
	/// <summary>
	/// オンマウスした時対象をドラッグ移動させる ※2Dコライダー用
	///
	///	使用法
	///	1. Rigidbody2D & Collider2Dを付ける
	///	2. gameObjectにco-componentしない
	///	3. OnDragStart（等を）購読する
	///
	/// </summary>
	public class Drag2D : MonoBehaviour, IObservableDragStart, IObservableDrag, IObservableDragEnd
	{
		Subject<Vector3> _StreamDragStart = new Subject<Vector3>();
		Subject<Vector3> _StreamDrag = new Subject<Vector3> ();
		Subject<Vector3> _StreamDragEnd = new Subject<Vector3>();

		void Start()
		{
			// Only a press that hits this object sets this flag, so a release after a press
			// elsewhere emits no drag end and does not close the held-button stream.
			bool on = false;

			var streamDragStart = this.UpdateAsObservable().Where (_ => Input.GetMouseButtonDown (0))
				.Select (_ => Camera.main.ScreenPointToRay (Input.mousePosition))
				.Select (ray => Physics2D.Raycast (ray.origin, ray.direction))
				.Where (hit => hit.collider?.gameObject == this.gameObject)
				.Do(_ => on = true)
				.Do(hit => _StreamDragStart.OnNext (hit.point));


			// Casting to Vector2 drops z, so end and drag positions reach subscribers with z 0,
			// the same as the start's hit point.
			var streamDragEnd = this.UpdateAsObservable().Where(_ => Input.GetMouseButtonUp(0))
				.Where(_ => on)
				.Select(_ => (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition))
				.Do(pos => _StreamDragEnd.OnNext(pos))
				.Do(_ => on = false)
				.Select(_ => true);

			
			this.UpdateAsObservable().Where(_ => Input.GetMouseButton(0))
				.SkipUntil(streamDragStart).TakeUntil(streamDragEnd)
				.RepeatUntilDestroy(this)
				.Select(d => (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition))
				.Subscribe(pos => _StreamDrag.OnNext(pos))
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
