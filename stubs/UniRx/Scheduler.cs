// Stand-in for UniRx's main-thread scheduler: System.Reactive's time operators run on game time
// (Time.time, scaled), and their due work runs after Update in the engine's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// Only MainThread and Immediate are offered here, while UniRx's Scheduler also has others,
    /// such as CurrentThread, ThreadPool, MainThreadIgnoreTimeScale, MainThreadFixedUpdate and
    /// MainThreadEndOfFrame.
    /// </summary>
    public static class Scheduler
    {
        public static readonly IScheduler MainThread = new GameTimeScheduler();
        public static IScheduler Immediate => System.Reactive.Concurrency.Scheduler.Immediate;
    }

    internal sealed class GameTimeScheduler : IScheduler
    {
        static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        readonly List<Item> _items = new List<Item>();
        long _order;

        sealed class Item { public double due; public long order; public Action run; public bool cancelled; }

        public GameTimeScheduler()
        {
            Engine.AfterUpdate += Tick;
            Engine.ResetHooks += () => _items.Clear();
        }

        public DateTimeOffset Now => Epoch + TimeSpan.FromSeconds(Time.time);

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) => Schedule(state, TimeSpan.Zero, action);
        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) => Schedule(state, dueTime - Now, action);
        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var inner = new SingleAssignmentDisposable();
            var item = new Item { due = Time.time + Math.Max(0, dueTime.TotalSeconds), order = _order++ };
            item.run = () => { if (!inner.IsDisposed) inner.Disposable = action(this, state); };
            _items.Add(item);
            return Disposable.Create(() => { item.cancelled = true; inner.Dispose(); });
        }

        void Tick()
        {
            var due = _items.Where(i => i.due <= Time.time + 1e-6).OrderBy(i => i.due).ThenBy(i => i.order).ToList();
            foreach (var i in due)
            {
                _items.Remove(i);
                if (!i.cancelled) i.run();
            }
        }
    }

    public enum FrameCountType { Update, FixedUpdate, EndOfFrame }

    /// <summary>Runs work a number of frames later, after Update of that frame.</summary>
    internal static class FrameClock
    {
        static readonly List<(int frame, Action run)> _queue = new List<(int, Action)>();
        static FrameClock()
        {
            Engine.AfterUpdate += () =>
            {
                foreach (var q in _queue.Where(q => q.frame <= Time.frameCount).ToList()) { _queue.Remove(q); q.run(); }
            };
            Engine.ResetHooks += () => _queue.Clear();
        }
        public static void After(int frames, Action run) => _queue.Add((Time.frameCount + frames, run));
        public static event Action EveryFrame { add => Engine.AfterUpdate += value; remove => Engine.AfterUpdate -= value; }
    }
}
