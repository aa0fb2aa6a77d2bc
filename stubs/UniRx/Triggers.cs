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

    /// <summary>
    /// In UniRx, every trigger completes its streams when its object is destroyed. Here only the
    /// update and destroy triggers do, so this trigger and the later ones never send OnCompleted.
    /// </summary>
    public class ObservableFixedUpdateTrigger : ObservableTriggerBase
    {
        Subject<Unit> _s;
        void FixedUpdate() => _s?.OnNext(Unit.Default);
        public IObservable<Unit> FixedUpdateAsObservable() => Stream(ref _s);
    }

    public class ObservableLateUpdateTrigger : ObservableTriggerBase
    {
        Subject<Unit> _s;
        void LateUpdate() => _s?.OnNext(Unit.Default);
        public IObservable<Unit> LateUpdateAsObservable() => Stream(ref _s);
    }

    public class ObservableEnableTrigger : ObservableTriggerBase
    {
        Subject<Unit> _enable, _disable;
        void OnEnable() => _enable?.OnNext(Unit.Default);
        void OnDisable() => _disable?.OnNext(Unit.Default);
        public IObservable<Unit> OnEnableAsObservable() => Stream(ref _enable);
        public IObservable<Unit> OnDisableAsObservable() => Stream(ref _disable);
    }

    /// <summary>
    /// Only enter and exit are streamed here; UniRx's trigger also streams OnTriggerStay.
    /// </summary>
    public class ObservableTriggerTrigger : ObservableTriggerBase
    {
        Subject<Collider> _enter, _exit;
        void OnTriggerEnter(Collider other) => _enter?.OnNext(other);
        void OnTriggerExit(Collider other) => _exit?.OnNext(other);
        public IObservable<Collider> OnTriggerEnterAsObservable() => Stream(ref _enter);
        public IObservable<Collider> OnTriggerExitAsObservable() => Stream(ref _exit);
    }

    public class ObservableCollisionTrigger : ObservableTriggerBase
    {
        Subject<Collision> _enter, _stay, _exit;
        void OnCollisionEnter(Collision c) => _enter?.OnNext(c);
        void OnCollisionStay(Collision c) => _stay?.OnNext(c);
        void OnCollisionExit(Collision c) => _exit?.OnNext(c);
        public IObservable<Collision> OnCollisionEnterAsObservable() => Stream(ref _enter);
        public IObservable<Collision> OnCollisionStayAsObservable() => Stream(ref _stay);
        public IObservable<Collision> OnCollisionExitAsObservable() => Stream(ref _exit);
    }

    /// <summary>A state machine behaviour that streams its callbacks.</summary>
    public class ObservableStateMachineTrigger : StateMachineBehaviour
    {
        public class OnStateInfo
        {
            public Animator Animator { get; }
            public AnimatorStateInfo StateInfo { get; }
            public int LayerIndex { get; }
            public OnStateInfo(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { Animator = animator; StateInfo = stateInfo; LayerIndex = layerIndex; }
        }
        /// <summary>
        /// Only state update and exit are streamed here. UniRx's trigger also streams OnStateEnter,
        /// OnStateMove, OnStateIK and the state machine's enter and exit callbacks.
        /// </summary>
        Subject<OnStateInfo> _update, _exit;
        public override void OnStateUpdate(Animator a, AnimatorStateInfo s, int l) => _update?.OnNext(new OnStateInfo(a, s, l));
        public override void OnStateExit(Animator a, AnimatorStateInfo s, int l) => _exit?.OnNext(new OnStateInfo(a, s, l));
        public IObservable<OnStateInfo> OnStateUpdateAsObservable() => _update ??= new Subject<OnStateInfo>();
        public IObservable<OnStateInfo> OnStateExitAsObservable() => _exit ??= new Subject<OnStateInfo>();
    }

    public class ObservablePointerDownTrigger : ObservableTriggerBase, IPointerDownHandler
    {
        Subject<PointerEventData> _s;
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) => _s?.OnNext(eventData);
        public IObservable<PointerEventData> OnPointerDownAsObservable() => Stream(ref _s);
    }

    public class ObservableDragTrigger : ObservableTriggerBase, IBeginDragHandler, IEndDragHandler
    {
        Subject<PointerEventData> _begin, _end;
        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) => _begin?.OnNext(eventData);
        void IEndDragHandler.OnEndDrag(PointerEventData eventData) => _end?.OnNext(eventData);
        public IObservable<PointerEventData> OnBeginDragAsObservable() => Stream(ref _begin);
        public IObservable<PointerEventData> OnEndDragAsObservable() => Stream(ref _end);
    }

    public class ObservableDestroyTrigger : ObservableTriggerBase
    {
        bool _destroyRaised;
        Subject<Unit> _destroy;
        readonly List<IDisposable> _disposeOnDestroy = new List<IDisposable>();
        void OnDestroy()
        {
            _destroyRaised = true;
            _destroy?.OnNext(Unit.Default);
            _destroy?.OnCompleted();
            foreach (var d in _disposeOnDestroy) d.Dispose();
        }
        public IObservable<Unit> OnDestroyAsObservable() => _destroyRaised ? Observable.ReturnUnit() : Stream(ref _destroy);
        public void AddDisposableOnDestroy(IDisposable d) { if (_destroyRaised) d.Dispose(); else _disposeOnDestroy.Add(d); }
    }

    public static class ObservableTriggerExtensions
    {
        internal static T Trigger<T>(GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();

        public static IObservable<Unit> UpdateAsObservable(this Component component) => component == null ? Rx.Empty<Unit>() : Trigger<ObservableUpdateTrigger>(component.gameObject).UpdateAsObservable();
        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject) => UpdateAsObservable(gameObject.transform);
        /// <summary>
        /// UniRx returns an empty stream when the component or its game object is null. This
        /// extension and the later ones (all but OnDestroyAsObservable) read component.gameObject
        /// without that check.
        /// </summary>
        public static IObservable<Unit> FixedUpdateAsObservable(this Component component) => Trigger<ObservableFixedUpdateTrigger>(component.gameObject).FixedUpdateAsObservable();
        public static IObservable<Unit> LateUpdateAsObservable(this Component component) => Trigger<ObservableLateUpdateTrigger>(component.gameObject).LateUpdateAsObservable();
        public static IObservable<Unit> OnEnableAsObservable(this Component component) => Trigger<ObservableEnableTrigger>(component.gameObject).OnEnableAsObservable();
        public static IObservable<Unit> OnDisableAsObservable(this Component component) => Trigger<ObservableEnableTrigger>(component.gameObject).OnDisableAsObservable();
        public static IObservable<Collider> OnTriggerEnterAsObservable(this Component component) => Trigger<ObservableTriggerTrigger>(component.gameObject).OnTriggerEnterAsObservable();
        public static IObservable<Collider> OnTriggerEnterAsObservable(this GameObject gameObject) => Trigger<ObservableTriggerTrigger>(gameObject).OnTriggerEnterAsObservable();
        public static IObservable<Collider> OnTriggerExitAsObservable(this Component component) => Trigger<ObservableTriggerTrigger>(component.gameObject).OnTriggerExitAsObservable();
        public static IObservable<Collision> OnCollisionEnterAsObservable(this Component component) => Trigger<ObservableCollisionTrigger>(component.gameObject).OnCollisionEnterAsObservable();
        public static IObservable<Collision> OnCollisionStayAsObservable(this Component component) => Trigger<ObservableCollisionTrigger>(component.gameObject).OnCollisionStayAsObservable();
        public static IObservable<Collision> OnCollisionExitAsObservable(this Component component) => Trigger<ObservableCollisionTrigger>(component.gameObject).OnCollisionExitAsObservable();
        public static IObservable<PointerEventData> OnPointerDownAsObservable(this UIBehaviour component) => Trigger<ObservablePointerDownTrigger>(component.gameObject).OnPointerDownAsObservable();
        public static IObservable<PointerEventData> OnBeginDragAsObservable(this UIBehaviour component) => Trigger<ObservableDragTrigger>(component.gameObject).OnBeginDragAsObservable();
        public static IObservable<PointerEventData> OnEndDragAsObservable(this UIBehaviour component) => Trigger<ObservableDragTrigger>(component.gameObject).OnEndDragAsObservable();
        public static IObservable<Unit> OnDestroyAsObservable(this Component component) => component == null ? Observable.ReturnUnit() : Trigger<ObservableDestroyTrigger>(component.gameObject).OnDestroyAsObservable();
    }
}

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<string> OnEndEditAsObservable(this InputField inputField) => Rx.Create<string>(o =>
        {
            UnityEngine.Events.UnityAction<string> h = o.OnNext;
            inputField.onEndEdit.AddListener(h);
            return Disposable.Create(() => inputField.onEndEdit.RemoveListener(h));
        });
        public static IObservable<Unit> OnClickAsObservable(this Button button) => Rx.Create<Unit>(o =>
        {
            UnityEngine.Events.UnityAction h = () => o.OnNext(Unit.Default);
            button.onClick.AddListener(h);
            return Disposable.Create(() => button.onClick.RemoveListener(h));
        });
    }
}
