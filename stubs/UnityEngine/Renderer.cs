// Stand-in for Unity's rendering side: renderers, materials, meshes, particles and text meshes hold
// their data and nothing is drawn. A particle system is alive from Play until its duration has
// passed after Stop or, when it does not loop, after Play.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        public static int PropertyToID(string name) => _ids.TryGetValue(name, out var id) ? id : _ids[name] = _ids.Count + 1;
        /// <summary>
        /// Always hands back a new shader with the given name, even for a name no shader has, where
        /// Unity's Shader.Find returns null.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public Shader shader;
        public Color color = Color.white;
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name; shader = source.shader; color = source.color; foreach (var v in source._values) _values[v.Key] = v.Value; }
        public void SetFloat(string name, float value) => _values[name] = value;
        public void SetVector(string name, Vector4 value) => _values[name] = value;
        public void SetMatrix(string name, Matrix4x4 value) => _values[name] = value;
        public void SetTexture(int id, Texture value) => _values["#" + id] = value;
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        public void SetTexture(string name, Texture value) => _textures[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        [SerializeField] Material[] _materials = new Material[0];
        bool _ownMaterials;
        /// <summary>Each renderer's own copies of the materials given to it, made on first use, as Unity hands them out.</summary>
        public Material[] materials
        {
            get
            {
                if (!_ownMaterials) { _materials = _materials.Select(m => m == null ? null : new Material(m)).ToArray(); _ownMaterials = true; }
                return _materials.ToArray();
            }
            set { _materials = value.ToArray(); _ownMaterials = false; }
        }
        public Material material { get => materials.FirstOrDefault(); set => materials = new[] { value }; }
        /// <summary>
        /// Centred on the transform and sized by its scale alone, where Unity's bounds enclose the
        /// drawn geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        /// <summary>
        /// Ignores the block, so its textures never reach the renderer, unlike Unity, which applies
        /// them.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock block) { }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Transform rootBone; }
    public class LineRenderer : Renderer { public Color startColor = Color.white, endColor = Color.white; }
    public class TrailRenderer : Renderer
    {
        public float time = 5;
        public void Clear() { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
        public void MarkDynamic() { }
        /// <summary>
        /// Clears only vertices and triangles and leaves uv and uv2 as they were, whereas Unity's
        /// Clear empties all vertex data.
        /// </summary>
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }
    public class MeshFilter : Component { public Mesh mesh, sharedMesh; }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
        public struct MainModule
        {
            internal ParticleSystem ps;
            public float gravityModifierMultiplier { get => ps._gravity; set => ps._gravity = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public float duration { get => ps.duration; set => ps.duration = value; }
        }
        public struct VelocityOverLifetimeModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve x { get => ps._velocity[0]; set => ps._velocity[0] = value; }
            public MinMaxCurve y { get => ps._velocity[1]; set => ps._velocity[1] = value; }
            public MinMaxCurve z { get => ps._velocity[2]; set => ps._velocity[2] = value; }
        }

        public bool loop, playOnAwake = true;
        public float duration = 1;
        internal float _gravity = 1;
        internal readonly MinMaxCurve[] _velocity = new MinMaxCurve[3];
        float _playedAt = -1, _stoppedAt = -1;

        public MainModule main => new MainModule { ps = this };
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { ps = this };
        public bool isPlaying => _playedAt >= 0 && _stoppedAt < 0 && (loop || Time.time - _playedAt < duration);
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Family(withChildren)) { p._playedAt = Time.time; p._stoppedAt = -1; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var p in Family(withChildren)) if (p._playedAt >= 0 && p._stoppedAt < 0) p._stoppedAt = Time.time; }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => Family(withChildren).Any(p => p.Alive);
        bool Alive => _playedAt >= 0 && (_stoppedAt >= 0 ? Time.time - _stoppedAt < duration : loop || Time.time - _playedAt < duration * 2);
        IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1, so every run draws the same numbers, unlike Unity, whose Random starts
        /// from a varying seed.
        /// </summary>
        static System.Random _random = new System.Random(1);
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.EventSystems.UIBehaviour
    {
        public string text { get; set; } = "";
    }

    public class TextMeshPro : TMP_Text { }
}
