// Stand-in for UnityEngine.GameObject: components, active state, layer and scene membership.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal SceneData _scene;
        internal bool _isAsset;
        bool _active = true;
        Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _isAsset = Engine.BuildingAsset;
            _transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            if (!_isAsset) Engine.AddRoot(this);
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any number is accepted here; Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set as the tag here, unlike Unity, which throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Scene scene => new Scene(_scene);
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_active == value) return;
            var before = Engine.LiveBehaviours(this);
            _active = value;
            Engine.ActiveChanged(this, before);
        }
        internal void SetActiveSilently(bool value) => _active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = AddComponentSilently(type);
            if (!_isAsset) Engine.ComponentAdded(c);
            return c;
        }
        internal Component AddComponentSilently(Type type)
        {
            if (type == typeof(RectTransform) && !(_transform is RectTransform))
            {
                var rt = new RectTransform();
                rt.TakeOver(_transform);
                _components[0] = _transform = rt;
                return rt;
            }
            // Any Component type is added here, even a second Transform; Unity refuses to add a
            // Transform or a second copy of a component that allows only one.
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            return c;
        }
        internal void RemoveComponent(Component c) => _components.Remove(c);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed && c is T).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type) => Searched(false).SelectMany(g => g._components).FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Searched(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }

        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = _transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>What GetComponent(s)InChildren searches: this object always, as Unity's documentation says, then its descendants as Tree gives them.</summary>
        IEnumerable<GameObject> Searched(bool includeInactive) => includeInactive || activeInHierarchy ? Tree(includeInactive) : new[] { this };

        /// <summary>This object and its descendants, depth first; inactive ones only when asked for.</summary>
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in _transform._children.ToArray())
                foreach (var g in child.gameObject.Tree(includeInactive)) yield return g;
        }

        public static GameObject Find(string name) => Engine.AllRoots().SelectMany(r => r.Tree(false)).FirstOrDefault(g => g.name == name);
        public void SendMessage(string method, object value = null) => Engine.Send(this, method, value);
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;
        public GameObject gameObject => _gameObject;
        public virtual Transform transform => _gameObject.transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        /// <summary>
        /// A plain string comparison here; Unity also reports an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string t) => _gameObject.tag == t;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => _gameObject.GetComponentsInChildren(includeInactive, results);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => _gameObject.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string method, object value = null) => _gameObject.SendMessage(method, value);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool _live;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                bool was = isActiveAndEnabled;
                _enabled = value;
                Engine.EnabledChanged(this, was);
            }
        }
        internal void SetEnabledSilently(bool v) => _enabled = v;
        public bool isActiveAndEnabled => _enabled && !_destroyed && _gameObject.activeInHierarchy;
    }
}
