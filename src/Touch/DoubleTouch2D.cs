/*
 * Detects double taps with the left mouse button that land on this object's 2D collider and emits
 * the world-space hit point. Each press or release is first filtered by a raycast from the main
 * camera, so only hits on this object are timed. The release pipeline only fires after the press
 * pipeline has fired, which it tracks through the shared isTouch flag local to Start.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.Touch {
    public class DoubleTouch2D : MonoBehaviour, IObservableDoubleTouchDown, IObservableDoubleTouchUp {
        private const float IntervalSec = 0.3f;
        private Subject<Vector3> _StreamDoubleTouchDown = new Subject<Vector3>();
        private Subject<Vector3> _StreamDoubleTouchUp = new Subject<Vector3>();

        private void Start() {
            // Set when a double press is emitted and cleared when the matching release passes its
            // timing check, so a double release without a preceding double press is ignored.
            bool isTouch = false;
            // Presses that miss this object are dropped before timing, so they neither count as
            // clicks nor reset the interval. After a pair passes, the ray is cast again to obtain
            // the hit point to emit.
            this.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonDown(0))
                .Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
                .Select(ray => Physics2D.Raycast(ray.origin, ray.direction))
                .Where(hit => hit.collider?.gameObject == gameObject)
                .TimeInterval()
                .Select(t => t.Interval.TotalSeconds)
                .Buffer(2, 1)
                .Where(list => list.Count > 0 && list[0] > IntervalSec)
                .Where(list => list.Count > 1 && list[1] <= IntervalSec)
                .Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
                .Select(ray => Physics2D.Raycast(ray.origin, ray.direction))
                .Where(hit => hit.collider?.gameObject == gameObject)
                .Do(_ => isTouch = true)
                .Subscribe(hit => {
                    _StreamDoubleTouchDown.OnNext(hit.point);
                })
                .AddTo(this.gameObject);

            // Pairs use the same rule as presses: the earlier interval must exceed 0.3 s and the
            // later one must be at most 0.3 s.
            this.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonUp(0))
                .Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
                .Select(ray => Physics2D.Raycast(ray.origin, ray.direction))
                .Where(hit => hit.collider?.gameObject == gameObject)
                .TimeInterval()
                .Select(t => t.Interval.TotalSeconds)
                .Buffer(2, 1)
                .Where(list => list.Count > 0 && list[0] > IntervalSec)
                .Where(list => list.Count > 1 && list[1] <= IntervalSec)
                .Where(_ => isTouch)
                .Do(_ => isTouch = false)
                .Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
                .Select(ray => Physics2D.Raycast(ray.origin, ray.direction))
                .Where(hit => hit.collider?.gameObject == gameObject)
                .Subscribe(hit => {
                    _StreamDoubleTouchUp.OnNext(hit.point);
                })
                .AddTo(this.gameObject);
        }
    
        public IObservable<Vector3> OnDoubleTouchDown() {
            return _StreamDoubleTouchDown;
        }

        public IObservable<Vector3> OnDoubleTouchUp() {
            return _StreamDoubleTouchUp;
        }
    }
}
