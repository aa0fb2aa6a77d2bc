/*
 * Converts left-button press, hold and release into world points where the camera ray through the
 * cursor meets a configured plane, published as drag start, drag and drag end. Start builds three
 * per-frame streams that share a press flag and a hit distance. Only the move stream is
 * subscribed; its SkipUntil and TakeUntil subscribe the press and release streams, so their side
 * effects run through it. RepeatUntilDestroy resubscribes after each release so the next drag
 * works.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace LansaNo.Touch
{
    public class DragPerspective : MonoBehaviour,
        IObservableDragStart, IObservableDrag, IObservableDragEnd
    {
        /// <summary>
        /// With _PlaneD this defines the plane normal·p + d = 0, so normal (0,1,0) and d 0 give the
        /// ground plane y = 0.
        /// </summary>
        [SerializeField]
        private Vector3 _PlaneNormal;

        [SerializeField]
        private float _PlaneD;

        private void Start()
        {
            // planeにレイが交差したら当たったポイントを返すメソッド
            var plane = new Plane(_PlaneNormal, _PlaneD);

            // Set only when a press hit the plane, so a release after a press off the plane emits
            // no drag end.
            var isMouseDown = false;

            // Raycast writes the hit distance here and the following operator reads it through
            // GetPoint in the same frame.
            var enter = 0f;

            // マウスボタンを押した時を流すstream
            var streamMouseDown = this.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonDown(0))
                .Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
                .Where(ray => plane.Raycast(ray, out enter))
                // つぎのDoで内容を伝えるためにboolをtrueにしておく
                .Do(_ => isMouseDown = true)
                .Do(ray => _StreamDragStart.OnNext(ray.GetPoint(enter)));

            // マウスボタンを離した時のstream
            var streamMouseUp = this.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonUp(0))
                .Where(_ => isMouseDown)
                .Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
                // A release off the plane ends the drag without an end point.
                .Do(ray => { if (plane.Raycast(ray, out enter)) _StreamDragEnd.OnNext(ray.GetPoint(enter)); })
                .Do(_ => isMouseDown = false)
                .Select(_=>true);

            // マウスボタンを押している間のstream
            // 最初の_StreamDragStartは上のstreamMouseDownで、
            // ドラッグが終わるstreamMouseUp以降構読しないようにしている
            var streamMouseMove = this.UpdateAsObservable()
                .Where(_ => Input.GetMouseButton(0))
                .SkipUntil(streamMouseDown)
                .TakeUntil(streamMouseUp)
                .RepeatUntilDestroy(this)
                .Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
                .Where(ray => plane.Raycast(ray, out enter)) // 平面上に無い場合は無視する
                .Subscribe(ray => _StreamDrag.OnNext(ray.GetPoint(enter))).AddTo(this.gameObject);
        }

        /// <summary>
        /// Plain subjects: a subscriber receives only points emitted after it subscribes.
        /// </summary>
        private Subject<Vector3> _StreamDragStart = new Subject<Vector3>();

        private Subject<Vector3> _StreamDrag = new Subject<Vector3>();

        private Subject<Vector3> _StreamDragEnd = new Subject<Vector3>();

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
