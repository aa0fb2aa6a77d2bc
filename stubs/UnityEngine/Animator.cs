// Stand-in for Unity's Animator: it runs the plain state machine that an AnimatorController asset
// describes (parameters, states with a tag, length and animation events, transitions on a trigger,
// a bool or the exit time), after Update each frame, and tells the controller's
// StateMachineBehaviours when a state updates and exits. Nothing is animated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public int nameHash => Animator.StringToHash(name);
    }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorTransition
    {
        public string to;
        /// <summary>Taken when this trigger is set, this bool has boolValue, or (hasExitTime) the state reaches exitTime.</summary>
        public string trigger, boolName;
        public bool boolValue = true, hasExitTime;
        public float exitTime = 1;
    }

    public class AnimatorEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
    }

    public class AnimatorState
    {
        public string name, tag = "";
        public float length = 1;
        public bool loop;
        public List<AnimatorEvent> events = new List<AnimatorEvent>();
        public List<AnimatorTransition> transitions = new List<AnimatorTransition>();
    }

    /// <summary>The asset: the first state is the default one; any-state transitions are tried first.</summary>
    public class AnimatorController : RuntimeAnimatorController
    {
        public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        public List<AnimatorState> states = new List<AnimatorState>();
        public List<AnimatorTransition> anyStateTransitions = new List<AnimatorTransition>();
        public List<Type> behaviours = new List<Type>();
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorState state;
        public float normalizedTime { get; internal set; }
        public float length => state?.length ?? 0;
        public bool loop => state?.loop ?? false;
        public bool IsName(string name) => state != null && (state.name == name || name.EndsWith("." + state.name));
        public bool IsTag(string tag) => state != null && state.tag == tag;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        /// <summary>
        /// Nothing here reads this, and the state is never reset on disable; Unity resets it on
        /// disable unless this is true.
        /// </summary>
        public bool keepAnimatorControllerStateOnDisable;

        internal readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        internal readonly HashSet<int> _triggers = new HashSet<int>();
        List<StateMachineBehaviour> _behaviours;
        AnimatorState _state;
        float _time;

        static Animator()
        {
            Engine.AfterUpdate += () =>
            {
                foreach (var a in Engine.AllComponents().OfType<Animator>().ToList())
                    if (a.isActiveAndEnabled) a.Tick(Time.deltaTime * a.speed);
            };
        }

        AnimatorController Controller => runtimeAnimatorController as AnimatorController;
        public AnimatorControllerParameter[] parameters => Controller?.parameters.ToArray() ?? new AnimatorControllerParameter[0];

        /// <summary>A stable hash of the name.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (var ch in name) h = (h ^ ch) * 16777619;
                return h;
            }
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => _triggers.Add(id);
        public void SetBool(string name, bool value) => _values[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => _values[id] = value;
        public void SetFloat(string name, float value) => _values[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => _values[id] = value;
        public void SetInteger(string name, int value) => _values[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => _values[id] = value;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // The layer index is ignored because this stub runs one layer, while Unity keeps a
            // current state for each layer.
            Begin();
            return Info;
        }
        AnimatorStateInfo Info => new AnimatorStateInfo { state = _state, normalizedTime = _state == null ? 0 : _time / Math.Max(_state.length, 1e-4f) };

        public T GetBehaviour<T>() where T : StateMachineBehaviour => Behaviours().OfType<T>().FirstOrDefault();
        List<StateMachineBehaviour> Behaviours() => _behaviours ??= Controller?.behaviours.Select(t => (StateMachineBehaviour)ScriptableObject.CreateInstance(t)).ToList() ?? new List<StateMachineBehaviour>();

        void Begin()
        {
            // Entering the default state here calls no OnStateEnter, whereas Unity calls it.
            if (_state != null || Controller == null || Controller.states.Count == 0) return;
            _state = Controller.states[0];
            _time = 0;
        }

        void Tick(float dt)
        {
            Begin();
            if (_state == null) return;
            var before = _time;
            _time += dt;
            Events(before, _time);
            // Every behaviour listed on the controller gets the callbacks of every state. Unity
            // calls only the behaviours attached to the current state.
            foreach (var b in Behaviours()) b.OnStateUpdate(this, Info, 0);
            var next = Controller.anyStateTransitions.Concat(_state.transitions).FirstOrDefault(Ready);
            if (next == null) return;
            if (next.trigger != null) _triggers.Remove(StringToHash(next.trigger));
            var exiting = Info;
            _state = Controller.states.First(s => s.name == next.to);
            _time = 0;
            foreach (var b in Behaviours()) b.OnStateExit(this, exiting, 0);
            foreach (var b in Behaviours()) b.OnStateEnter(this, Info, 0);
        }

        bool Ready(AnimatorTransition t)
        {
            if (t.trigger != null) return _triggers.Contains(StringToHash(t.trigger));
            // A bool that was never set matches neither value here. Unity reads the parameter's
            // default instead, which is false unless the controller says otherwise.
            if (t.boolName != null) return _values.TryGetValue(StringToHash(t.boolName), out var v) && (bool)v == t.boolValue;
            return t.hasExitTime && Info.normalizedTime >= t.exitTime;
        }

        /// <summary>Calls the animation events passed in (before, now], once per loop, on this object's scripts.</summary>
        void Events(float before, float now)
        {
            var len = Math.Max(_state.length, 1e-4f);
            foreach (var e in _state.events.ToList())
            {
                var at = e.time;
                bool fire = _state.loop ? Math.Floor((now - at) / len) > Math.Floor((before - at) / len) : before < at && at <= now || before == 0 && at == 0 && now > 0;
                if (!fire) continue;
                foreach (var c in gameObject._components.OfType<MonoBehaviour>().Where(m => m.isActiveAndEnabled).ToList())
                {
                    var m = Engine.Method(c.GetType(), e.functionName);
                    // Scripts that lack the function are skipped silently here; Unity logs an
                    // error when no script on the object has it.
                    if (m == null) continue;
                    var ps = m.GetParameters();
                    object arg = ps.Length == 0 ? null : ps[0].ParameterType.IsEnum ? Enum.ToObject(ps[0].ParameterType, e.intParameter) : Convert.ChangeType(e.intParameter, ps[0].ParameterType);
                    Engine.Call(c, e.functionName, arg);
                }
            }
        }
    }
}
