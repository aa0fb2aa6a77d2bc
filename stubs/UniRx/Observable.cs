// Stand-in for UniRx's Observable: the operators hand the work on to System.Reactive; time runs on
// the engine's game time (Scheduler.MainThread) and frames on its frame loop.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Return<T>(T value) => Rx.Return(value, Scheduler.Immediate);
        public static IObservable<Unit> ReturnUnit() => Return(Unit.Default);
        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, Scheduler.MainThread);
        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, Scheduler.MainThread);
        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Rx.Merge(sources);

        /// <summary>Emits once on the next frame, then completes.</summary>
        public static IObservable<Unit> NextFrame(FrameCountType frameCountType = FrameCountType.Update) => Rx.Create<Unit>(o =>
        {
            var alive = true;
            // The frame type is ignored here and the wait is always one frame of the engine's
            // loop; UniRx waits on the chosen Update, FixedUpdate or end-of-frame loop.
            FrameClock.After(1, () => { if (alive) { o.OnNext(Unit.Default); o.OnCompleted(); } });
            return Disposable.Create(() => alive = false);
        });


        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) => Rx.Select(source, selector);
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector) => Rx.SelectMany(source, selector);
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);
        public static IObservable<T> Merge<T>(this IObservable<T> source, params IObservable<T>[] others)
        {
            var all = new List<IObservable<T>> { source };
            all.AddRange(others);
            return Rx.Merge(all);
        }
        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Rx.TakeUntil(source, other);
        public static IObservable<T> SkipUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Rx.SkipUntil(source, other);
        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count, int skip) => Rx.Buffer(source, count, skip);
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Delay(source, dueTime, Scheduler.MainThread);
        public static IObservable<TimeInterval<T>> TimeInterval<T>(this IObservable<T> source) =>
            Rx.Select(Rx.TimeInterval(source, Scheduler.MainThread), x => new TimeInterval<T>(x.Value, x.Interval));

        /// <summary>Passes an item, then drops the items that follow within the given game time.</summary>
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Create<T>(o =>
        {
            double until = double.MinValue;
            return source.Subscribe(x =>
            {
                if (Time.time < until) return;
                until = Time.time + dueTime.TotalSeconds;
                o.OnNext(x);
            }, o.OnError, o.OnCompleted);
        });

        /// <summary>Passes each item the given number of frames later.</summary>
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update) => Rx.Create<T>(o =>
        {
            var alive = true;
            // frameCountType is ignored here, unlike UniRx, which counts frames on the chosen
            // loop.
            var sub = source.Subscribe(
                x => { if (frameCount <= 0) o.OnNext(x); else FrameClock.After(frameCount, () => { if (alive) o.OnNext(x); }); },
                o.OnError,
                () => FrameClock.After(Math.Max(frameCount, 0), () => { if (alive) o.OnCompleted(); }));
            return Disposable.Create(() => { alive = false; sub.Dispose(); });
        });

        /// <summary>Subscribes again each time the source completes, until the component is destroyed.</summary>
        public static IObservable<T> RepeatUntilDestroy<T>(this IObservable<T> source, Component target) => Rx.Create<T>(o =>
        {
            var serial = new SerialDisposable();
            var alive = true;
            void Next()
            {
                if (!alive || target == null) { o.OnCompleted(); return; }
                serial.Disposable = source.Subscribe(o.OnNext, o.OnError, () => FrameClock.After(0, Next));
            }
            Next();
            return Disposable.Create(() => { alive = false; serial.Dispose(); });
        });
        public static IObservable<T> RepeatUntilDestroy<T>(this IObservable<T> source, GameObject target) => RepeatUntilDestroy(source, target.transform);

        /// <summary>Reads the value every frame and emits it at once, then whenever it changes; ends when the source object is destroyed.</summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector,
            FrameCountType frameCountType = FrameCountType.Update, bool fastDestroyCheck = false) where TSource : class => Rx.Create<TProperty>(o =>
        {
            // frameCountType and fastDestroyCheck are ignored here; in UniRx, fastDestroyCheck
            // adds a destroy trigger that completes the stream as soon as a Unity object is
            // destroyed.
            var last = propertySelector(source);
            o.OnNext(last);
            Action tick = null;
            tick = () =>
            {
                // A source that is not a Unity object never completes here, whereas UniRx holds
                // such a source by weak reference and completes once it is collected.
                if (source is UnityEngine.Object u && u == null) { FrameClock.EveryFrame -= tick; o.OnCompleted(); return; }
                var v = propertySelector(source);
                if (EqualityComparer<TProperty>.Default.Equals(v, last)) return;
                last = v;
                o.OnNext(v);
            };
            FrameClock.EveryFrame += tick;
            return Disposable.Create(() => FrameClock.EveryFrame -= tick);
        });
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source) => System.ObservableExtensions.Subscribe(source);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => System.ObservableExtensions.Subscribe(source, onNext);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) => System.ObservableExtensions.Subscribe(source, onNext, onError);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) => System.ObservableExtensions.Subscribe(source, onNext, onCompleted);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) => System.ObservableExtensions.Subscribe(source, onNext, onError, onCompleted);
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes the subscription when the object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null) { disposable.Dispose(); return disposable; }
            Triggers.ObservableTriggerExtensions.Trigger<Triggers.ObservableDestroyTrigger>(gameObject).AddDisposableOnDestroy(disposable);
            return disposable;
        }
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable => AddTo(disposable, component == null ? null : component.gameObject);
    }

    public static class AsyncOperationExtensions
    {
        /// <summary>Emits the operation once it is done, then completes.</summary>
        public static IObservable<AsyncOperation> AsObservable(this AsyncOperation asyncOperation, IProgress<float> progress = null) => Rx.Create<AsyncOperation>(o =>
        {
            // progress is ignored here, while UniRx reports the operation's progress to it as it
            // waits.
            var alive = true;
            asyncOperation.completed += op => { if (alive) { o.OnNext(op); o.OnCompleted(); } };
            return Disposable.Create(() => alive = false);
        });
    }

}
