/*
 * Emulates drag start, move and end for any left-button press, reporting screen pixel positions
 * scaled by 0.01 rather than world points. The flag on and the skip, take and repeat chain work
 * per press as in the other drag components.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.Touch
{
	/// <summary>
	/// オンマウスした時ドラッグ移動をエミュレートする
	///
	///	使用法
	///	1. per gameObjectで付けてはならない
	///	2. OnDragStart（等を）購読する
	///
	/// </summary>
	public class DragScreen : MonoBehaviour, IObservableDragStart, IObservableDrag, IObservableDragEnd
	{
		Subject<Vector3> _StreamDragStart = new Subject<Vector3>();
		Subject<Vector3> _StreamDrag = new Subject<Vector3> ();
		Subject<Vector3> _StreamDragEnd = new Subject<Vector3>();

		void Start()
		{
			// Guards the end stream so a release with no press seen in the current subscription
			// emits nothing.
			bool on = false;

			// Example: the cursor at pixel (640, 360) gives (6.4, 3.6, 0), since
			// Input.mousePosition has z 0.
			var streamDragStart = this.UpdateAsObservable()
				.Where (_ => Input.GetMouseButtonDown (0))
				.Do(_ => on = true)
				.Do (hit => _StreamDragStart.OnNext (Input.mousePosition * 0.01f));


			var streamDragEnd = this.UpdateAsObservable().Where(_ => Input.GetMouseButtonUp(0))
				.Where(_ => on)
				.Do(pos => _StreamDragEnd.OnNext(Input.mousePosition * 0.01f))
				.Do(_ => on = false)
				.Select(_ => true);

			
			this.UpdateAsObservable().Where(_ => Input.GetMouseButton(0))
				.SkipUntil(streamDragStart).TakeUntil(streamDragEnd)
				.RepeatUntilDestroy(this)
				.Subscribe(pos => _StreamDrag.OnNext(Input.mousePosition * 0.01f))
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
