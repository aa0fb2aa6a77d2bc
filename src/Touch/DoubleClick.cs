/*
 * Turns left mouse presses and releases into double-click events carrying the mouse's screen
 * position. Start builds two independent per-frame pipelines, one for presses and one for
 * releases, and each pushes into its own subject. Callers subscribe through OnDoubleClickDown and
 * OnDoubleClickUp. Both pipelines are tied to the GameObject's lifetime.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.Touch {
    public class DoubleClick : MonoBehaviour, IObservableDoubleClickDown, IObservableDoubleClickUp {
        private const float IntervalSec = 0.3f;
        private Subject<Vector3> _StreamDoubleClickDown = new Subject<Vector3>();
        private Subject<Vector3> _StreamDoubleClickUp = new Subject<Vector3>();

        private void Start() {
            // TimeInterval gives the seconds since the previous press, and Buffer(2, 1) pairs each
            // interval with the one before it; presses at 5.0 and 5.2 after a long pause give
            // [>0.3, 0.2] and fire, while a third press at 5.35 gives [0.2, 0.15] and is rejected,
            // so a triple click yields one event.
            this.gameObject.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonDown(0))
                .TimeInterval()
                .Select(t => t.Interval.TotalSeconds)
                .Buffer(2, 1)
                .Where(list => list.Count > 0 && list[0] > IntervalSec)
                .Where(list => list.Count > 1 && list[1] <= IntervalSec)
                .Subscribe(_ => {
                    _StreamDoubleClickDown.OnNext(Input.mousePosition);
                })
                .AddTo(this.gameObject);

            // Releases are paired on their own timing and are not linked to a detected double
            // press.
            this.gameObject.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonUp(0))
                .TimeInterval()
                .Select(t => t.Interval.TotalSeconds)
                .Buffer(2, 1)
                .Where(list => list.Count > 0 && list[0] > IntervalSec)
                .Where(list => list.Count > 1 && list[1] <= IntervalSec)
                .Subscribe(_ => {
                    _StreamDoubleClickUp.OnNext(Input.mousePosition);
                })
                .AddTo(this.gameObject);
        }

        public IObservable<Vector3> OnDoubleClickDown() {
            return _StreamDoubleClickDown;
        }

        public IObservable<Vector3> OnDoubleClickUp() {
            return _StreamDoubleClickUp;
        }
    }
}
