// Stand-in for UniRx's Subject and ReactiveProperty, handing the work on to System.Reactive.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
    public interface ISubject<T> : IObserver<T>, IObservable<T> { }

    public class Subject<T> : ISubject<T>, IDisposable
    {
        readonly System.Reactive.Subjects.Subject<T> _inner = new System.Reactive.Subjects.Subject<T>();
        public void OnNext(T value) => _inner.OnNext(value);
        public void OnError(Exception error) => _inner.OnError(error);
        public void OnCompleted() => _inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => _inner.Subscribe(observer);
        public void Dispose() => _inner.Dispose();
    }

    public interface IReadOnlyReactiveProperty<T> : IObservable<T> { T Value { get; } }
    public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T> { new T Value { get; set; } }

    /// <summary>Holds a value; a subscriber gets it at once, then each change (setting an equal value notifies nobody).</summary>
    public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable
    {
        readonly BehaviorSubject<T> _inner;
        public ReactiveProperty() : this(default(T)) { }
        public ReactiveProperty(T initialValue) { _inner = new BehaviorSubject<T>(initialValue); }
        public T Value
        {
            get => _inner.Value;
            // An equal value is never sent here, and this stub has no way round that; UniRx's
            // ReactiveProperty also has SetValueAndForceNotify, which notifies subscribers even
            // when the value is equal.
            set { if (!EqualityComparer<T>.Default.Equals(_inner.Value, value)) _inner.OnNext(value); }
        }
        public IDisposable Subscribe(IObserver<T> observer) => _inner.Subscribe(observer);
        public void Dispose() => _inner.OnCompleted();
        public override string ToString() => Value?.ToString() ?? "null";
    }

    public struct TimeInterval<T>
    {
        public TimeInterval(T value, TimeSpan interval) { Value = value; Interval = interval; }
        public T Value { get; }
        public TimeSpan Interval { get; }
    }
}
