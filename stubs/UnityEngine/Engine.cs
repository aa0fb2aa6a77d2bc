// The engine's part of the stand-in: scenes and their builders, the registry of loadable assets,
// MonoBehaviour messages in Unity's order, and the frame loop with simulated time. The host and the
// tests drive it through this class; the game's code never names it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int _handles;
        public readonly int handle = ++_handles;
        public string name;
        public int buildIndex = -1;
        public bool isLoaded = true;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public static class Engine
    {
        static readonly Dictionary<string, (int index, Action build)> _byName = new Dictionary<string, (int, Action)>();
        static readonly Dictionary<int, string> _byIndex = new Dictionary<int, string>();
        static readonly Dictionary<string, Func<Object>> _resources = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> _loadedResources = new Dictionary<string, Object>();
        internal static readonly List<SceneData> _scenes = new List<SceneData>();
        static SceneData _dontDestroy, _active, _loading;
        static readonly List<Action> _sceneOps = new List<Action>();
        static readonly List<Action> _posted = new List<Action>();
        static readonly List<(float time, Object obj)> _destroyQueue = new List<(float, Object)>();
        static int _deferAwake;

        internal static bool BuildingAsset;
        internal static event Action FixedStep, AfterUpdate, EndOfFrame;

        /// <summary>Length of one simulated frame in seconds.</summary>
        public static float FrameTime = 1f / 60f;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        static Engine() { Reset(); }

        /// <summary>Drops every object, scene, registration and the time, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var s in _scenes.ToList()) foreach (var r in s.roots.ToList()) Silently(() => DestroyNow(r));
            _scenes.Clear(); _byName.Clear(); _byIndex.Clear(); _resources.Clear(); _loadedResources.Clear();
            _sceneOps.Clear(); _posted.Clear(); _destroyQueue.Clear();
            _dontDestroy = null; _loading = null; _deferAwake = 0; BuildingAsset = false; QuitRequested = false;
            _active = new SceneData { name = "Untitled" };
            _scenes.Add(_active);
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            ResetHooks?.Invoke();
        }
        internal static event Action ResetHooks;

        /// <summary>Registers a scene of the build: its name, build index and the builder that makes its objects.</summary>
        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            _byName[name] = (buildIndex, build);
            if (buildIndex >= 0) _byIndex[buildIndex] = name;
        }
        /// <summary>Registers an asset that Resources.Load finds under the path; made once, on first load.</summary>
        public static void RegisterResource(string path, Func<Object> make) { _resources[path] = make; _loadedResources.Remove(path); }
        internal static Object LoadResource(string path)
        {
            if (_loadedResources.TryGetValue(path, out var o)) return o;
            return _resources.TryGetValue(path, out var make) ? _loadedResources[path] = make() : null;
        }

        /// <summary>Makes an asset (a prefab): objects built inside get no messages and belong to no scene.</summary>
        public static GameObject Asset(string name, Action<GameObject> build)
        {
            var was = BuildingAsset;
            BuildingAsset = true;
            try { var go = new GameObject(name); build(go); return go; }
            finally { BuildingAsset = was; }
        }

        // ---------------------------------------------------------------- scenes
        internal static int SceneIndex(string name) => _byName.TryGetValue(name, out var e) ? e.index : -1;
        internal static string SceneName(int index) => _byIndex.TryGetValue(index, out var n) ? n : null;
        internal static IEnumerable<SceneData> LoadedScenes => _scenes.Where(s => s != _dontDestroy);

        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode)
        {
            // An unknown scene name throws here; Unity logs this message as an error instead of
            // throwing.
            if (name == null || !_byName.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            var op = new AsyncOperation();
            _sceneOps.Add(() => { LoadNow(name, mode); op.Finish(); });
            return op;
        }
        internal static AsyncOperation QueueUnload(string name)
        {
            var op = new AsyncOperation();
            _sceneOps.Add(() =>
            {
                var s = LoadedScenes.FirstOrDefault(x => x.name == name);
                // Unity refuses to unload the last loaded scene; here it is unloaded, and the
                // active scene becomes null until AddRoot makes a new one.
                if (s != null) Unload(s);
                op.Finish();
            });
            return op;
        }

        static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single) foreach (var s in LoadedScenes.ToList()) Unload(s);
            var (index, build) = _byName[name];
            var scene = new SceneData { name = name, buildIndex = index };
            _scenes.Add(scene);
            if (mode == LoadSceneMode.Single || _active == null || !_active.isLoaded) _active = scene;
            var was = _loading;
            _loading = scene;
            _deferAwake++;
            try { build(); }
            finally { _deferAwake--; _loading = was; }
            foreach (var r in scene.roots.ToList()) Awaken(r);
        }

        static void Unload(SceneData s)
        {
            foreach (var r in s.roots.ToList()) Silently(() => DestroyNow(r));
            s.isLoaded = false;
            _scenes.Remove(s);
            if (_active == s) _active = LoadedScenes.FirstOrDefault();
        }

        internal static void AddRoot(GameObject go, SceneData scene = null)
        {
            scene ??= go._scene ?? _loading ?? _active ?? LoadedScenes.FirstOrDefault();
            if (scene == null) { scene = new SceneData { name = "Untitled" }; _scenes.Add(scene); _active = scene; }
            SetScene(go, scene);
            if (!scene.roots.Contains(go)) scene.roots.Add(go);
        }
        internal static void RemoveRoot(GameObject go) => go._scene?.roots.Remove(go);
        internal static void SetScene(GameObject go, SceneData scene)
        {
            go._scene = scene;
            foreach (Transform c in go.transform) SetScene(c.gameObject, scene);
        }
        internal static IEnumerable<GameObject> AllRoots() => _scenes.ToList().SelectMany(s => s.roots.ToList());

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            // A child object is ignored without any message here; Unity logs a warning that
            // DontDestroyOnLoad only works for root objects.
            if (go == null || go.transform.parent != null) return;
            if (_dontDestroy == null) { _dontDestroy = new SceneData { name = "DontDestroyOnLoad" }; _scenes.Add(_dontDestroy); }
            RemoveRoot(go);
            AddRoot(go, _dontDestroy);
        }

        // ---------------------------------------------------------------- lookups
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var root in AllRoots())
                foreach (var go in root.Tree(false))
                {
                    if (type.IsInstanceOfType(go)) yield return go;
                    foreach (var c in go._components.ToList())
                        if (!c._destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled || !(c is MonoBehaviour))) yield return c;
                }
        }

        internal static IEnumerable<Component> AllComponents() =>
            AllRoots().SelectMany(r => r.Tree(false)).SelectMany(g => g._components.ToList()).Where(c => !c._destroyed);

        // ---------------------------------------------------------------- messages
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type t, string name)
        {
            if (_methods.TryGetValue((t, name), out var m)) return m;
            for (var x = t; m == null && x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(mi => mi.Name == name && mi.GetParameters().Length <= 1).OrderBy(mi => mi.GetParameters().Length).FirstOrDefault();
            return _methods[(t, name)] = m;
        }

        /// <summary>Calls a message on one component; an exception is logged, as Unity does, and the frame goes on.</summary>
        internal static object Call(Component c, string name, object arg = null)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return null;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message that returns an IEnumerator is started as a coroutine here; Unity
                // does this only for some messages, such as Start, and not for Update or
                // LateUpdate.
                if (r is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
        }

        /// <summary>Sends a message to every active script, as Unity does for application events.</summary>
        public static void SendToAll(string name, object arg)
        {
            foreach (var c in AllComponents().OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToList()) Call(c, name, arg);
        }

        internal static void Send(GameObject go, string name, object arg)
        {
            // A message that no script defines is dropped silently here, whereas Unity's
            // SendMessage by default logs an error when nothing receives it.
            foreach (var c in go._components.ToList()) if (c is MonoBehaviour b && b.isActiveAndEnabled) Call(c, name, arg);
        }

        static void Silently(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        internal static void Awaken(GameObject root)
        {
            if (_deferAwake > 0 || root._isAsset) return;
            foreach (var go in root.Tree(false).ToList())
                foreach (var c in go._components.ToList()) AwakeOne(c);
        }

        static void AwakeOne(Component c)
        {
            if (c._destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c._awoken)
            {
                c._awoken = true;
                if (c is MonoBehaviour) Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b._live && !c._destroyed && c.gameObject.activeInHierarchy) { b._live = true; if (c is MonoBehaviour) Call(c, "OnEnable"); }
        }

        internal static void ComponentAdded(Component c)
        {
            if (_deferAwake > 0 || c.gameObject._isAsset) return;
            AwakeOne(c);
        }

        internal static HashSet<Behaviour> LiveBehaviours(GameObject go) =>
            new HashSet<Behaviour>(go.Tree(true).SelectMany(g => g._components).OfType<Behaviour>().Where(b => b._live));

        internal static void ActiveChanged(GameObject go, HashSet<Behaviour> before)
        {
            if (_deferAwake > 0 || go._isAsset) return;
            foreach (var g in go.Tree(true).ToList())
                foreach (var c in g._components.ToList())
                {
                    if (g.activeInHierarchy) AwakeOne(c);
                    else if (c is Behaviour b && before.Contains(b)) { b._live = false; if (c is MonoBehaviour) Call(c, "OnDisable"); }
                }
        }

        internal static void EnabledChanged(Behaviour b, bool was)
        {
            if (!b._awoken || b.gameObject._isAsset) return;
            if (b.isActiveAndEnabled && !b._live) { b._live = true; if (b is MonoBehaviour) Call(b, "OnEnable"); }
            else if (!b.isActiveAndEnabled && b._live) { b._live = false; if (b is MonoBehaviour) Call(b, "OnDisable"); }
        }

        // ---------------------------------------------------------------- destruction
        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            _destroyQueue.Add((Time.time + t, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var g in go.Tree(true).Reverse().ToList())
                {
                    foreach (var c in g._components.ToList()) EndComponent(c);
                    g._destroyed = true;
                }
                RemoveRoot(go);
                go.transform.Detach();
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) { EndComponent(c); c.gameObject.RemoveComponent(c); }
            else obj._destroyed = true;
        }

        static void EndComponent(Component c)
        {
            if (c._destroyed) return;
            if (c is Behaviour b && b._live) { b._live = false; if (c is MonoBehaviour) Call(c, "OnDisable"); }
            if (c._awoken && c is MonoBehaviour) Call(c, "OnDestroy");
            c._destroyed = true;
        }

        /// <summary>Runs work at the start of the next frame, as messages from the device arrive.</summary>
        public static void Post(Action work) => _posted.Add(work);

        // ---------------------------------------------------------------- frame loop
        /// <summary>Runs one frame: scene loads, time, Start, FixedUpdate and physics, Update, LateUpdate, end of frame, destruction.</summary>
        public static void Step()
        {
            foreach (var op in _sceneOps.ToList()) { _sceneOps.Remove(op); op(); }
            foreach (var p in _posted.ToList()) { _posted.Remove(p); p(); }
            Time.Advance(FrameTime);
            var live = AllComponents().OfType<MonoBehaviour>().ToList();
            foreach (var b in live) if (b.isActiveAndEnabled && !b._started) { b._started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once per frame here, with fixedDeltaTime equal to that
            // frame's scaled time, and not at all while timeScale is 0; Unity runs it on a fixed
            // interval, zero or several times per frame.
            if (Time.timeScale > 0)
            {
                foreach (var b in Live()) Call(b, "FixedUpdate");
                FixedStep?.Invoke();
            }
            foreach (var b in Live()) Call(b, "Update");
            AfterUpdate?.Invoke();
            foreach (var b in Live()) Call(b, "LateUpdate");
            EndOfFrame?.Invoke();
            foreach (var d in _destroyQueue.Where(d => d.time <= Time.time).ToList()) { _destroyQueue.Remove(d); DestroyNow(d.obj); }
        }

        static IEnumerable<MonoBehaviour> Live() => AllComponents().OfType<MonoBehaviour>().Where(b => b._started && b.isActiveAndEnabled).ToList();

        /// <summary>Runs frames for the given simulated seconds (at least one frame).</summary>
        public static void Run(float seconds)
        {
            var end = Time.unscaledTime + seconds - FrameTime / 2;
            do Step(); while (Time.unscaledTime < end && !QuitRequested);
        }
    }
}
