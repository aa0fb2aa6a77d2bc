// Stand-in for UnityEngine.MonoBehaviour: Invoke by name and coroutines, run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _started;
        static readonly List<(float time, MonoBehaviour target, string method)> _invokes = new List<(float, MonoBehaviour, string)>();
        static readonly List<Coroutine> _routines = new List<Coroutine>();

        static MonoBehaviour()
        {
            Engine.AfterUpdate += () =>
            {
                foreach (var i in _invokes.Where(i => i.time <= Time.time).ToList())
                {
                    _invokes.Remove(i);
                    if (i.target) Engine.Call(i.target, i.method);
                }
                foreach (var r in _routines.Where(r => !(r.wait is WaitForEndOfFrame)).ToList()) r.Tick();
            };
            Engine.EndOfFrame += () => { foreach (var r in _routines.Where(r => r.wait is WaitForEndOfFrame).ToList()) r.Tick(true); };
            Engine.ResetHooks += () => { _invokes.Clear(); _routines.Clear(); };
        }

        public void Invoke(string methodName, float time) => _invokes.Add((Time.time + time, this, methodName));

        /// <summary>
        /// A name that matches no method gives a null routine here, and the coroutine just ends on
        /// its first tick without the error that Unity logs.
        /// </summary>
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName)?.Invoke(this, null));
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            _routines.Add(co);
            co.Tick();
            return co;
        }
        public void StopAllCoroutines() { foreach (var r in _routines.Where(r => r.owner == this)) r.done = true; }


        internal static void Finish(Coroutine co) => _routines.Remove(co);
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal float until;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal void Tick(bool endOfFrame = false)
        {
            if (done || !owner || !owner.gameObject.activeInHierarchy) { MonoBehaviour.Finish(this); done = true; return; }
            switch (wait)
            {
                case WaitForSeconds _ when Time.time < until: return;
                case Coroutine c when !c.done: return;
                case AsyncOperation op when !op.isDone: return;
                case WaitForEndOfFrame _ when !endOfFrame: return;
            }
            bool more;
            try { more = routine != null && routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { done = true; MonoBehaviour.Finish(this); return; }
            wait = routine.Current;
            if (wait is IEnumerator nested) wait = owner.StartCoroutine(nested);
            if (wait is WaitForSeconds w) until = Time.time + w.seconds;
        }
    }
}
