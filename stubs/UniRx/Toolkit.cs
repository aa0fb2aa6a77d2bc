// Stand-in for UniRx.Toolkit.ObjectPool: instances rented active and returned inactive.
using System;
using System.Collections.Generic;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Toolkit
{
    public abstract class ObjectPool<T> : IDisposable where T : Component
    {
        readonly Queue<T> _queue = new Queue<T>();
        public int Count => _queue.Count;

        protected abstract T CreateInstance();
        protected virtual void OnBeforeRent(T instance) => instance.gameObject.SetActive(true);
        protected virtual void OnBeforeReturn(T instance) => instance.gameObject.SetActive(false);
        protected virtual void OnClear(T instance) { if (instance != null) UnityEngine.Object.Destroy(instance.gameObject); }

        public T Rent()
        {
            var instance = _queue.Count > 0 ? _queue.Dequeue() : CreateInstance();
            OnBeforeRent(instance);
            return instance;
        }

        /// <summary>
        /// Return here has no checks. UniRx's Return throws when the pool is disposed, when the
        /// instance is null, or when the maximum pool size is reached.
        /// </summary>
        public void Return(T instance)
        {
            OnBeforeReturn(instance);
            _queue.Enqueue(instance);
        }

        /// <summary>Fills the pool up to preloadCount, at most threshold instances a frame.</summary>
        public IObservable<Unit> PreloadAsync(int preloadCount, int threshold) => Rx.Create<Unit>(o =>
        {
            var alive = true;
            void Fill()
            {
                if (!alive) return;
                for (int i = 0; i < threshold && _queue.Count < preloadCount; i++) Return(CreateInstance());
                if (_queue.Count < preloadCount) FrameClock.After(1, Fill);
                else { o.OnNext(Unit.Default); o.OnCompleted(); }
            }
            Fill();
            return System.Reactive.Disposables.Disposable.Create(() => alive = false);
        });

        public void Clear() { while (_queue.Count > 0) OnClear(_queue.Dequeue()); }
        public void Dispose() => Clear();
    }
}
