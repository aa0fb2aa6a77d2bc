// Stand-in for UniRx.Triggers and UniRx's UI extensions: as in UniRx, a trigger is a component added
// to the object, whose Unity messages feed a stream.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        protected Subject<T> Stream<T>(ref Subject<T> s) => s ??= new Subject<T>();
    }

    public class ObservableUpdateTrigger : ObservableTriggerBase
    {
        Subject<Unit> _update;
        void Update() => _update?.OnNext(Unit.Default);
        void OnDestroy() => _update?.OnCompleted();
        public IObservable<Unit> UpdateAsObservable() => Stream(ref _update);
    }

    public class ObservableDestroyTrigger : ObservableTriggerBase
    {
        bool _destroyed;
        Subject<Unit> _destroy;
        readonly List<IDisposable> _disposeOnDestroy = new List<IDisposable>();
        void OnDestroy()
        {
            _destroyed = true;
            _destroy?.OnNext(Unit.Default);
            _destroy?.OnCompleted();
            foreach (var d in _disposeOnDestroy) d.Dispose();
        }
        public IObservable<Unit> OnDestroyAsObservable() => _destroyed ? Observable.ReturnUnit() : Stream(ref _destroy);
        public void AddDisposableOnDestroy(IDisposable d) { if (_destroyed) d.Dispose(); else _disposeOnDestroy.Add(d); }
    }

    public static class ObservableTriggerExtensions
    {
        internal static T Trigger<T>(GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();

        public static IObservable<Unit> UpdateAsObservable(this Component component) => component == null ? Rx.Empty<Unit>() : Trigger<ObservableUpdateTrigger>(component.gameObject).UpdateAsObservable();
        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject) => UpdateAsObservable(gameObject.transform);
        public static IObservable<Unit> OnDestroyAsObservable(this Component component) => component == null ? Observable.ReturnUnit() : Trigger<ObservableDestroyTrigger>(component.gameObject).OnDestroyAsObservable();
    }
}

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button) => Rx.Create<Unit>(o =>
        {
            UnityEngine.Events.UnityAction h = () => o.OnNext(Unit.Default);
            button.onClick.AddListener(h);
            return Disposable.Create(() => button.onClick.RemoveListener(h));
        });
    }
}
