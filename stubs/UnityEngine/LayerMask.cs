// Stand-in for UnityEngine.LayerMask: Unity's built-in layers, plus the project's own layers that the
// host registers from its settings.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> _builtIn = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5,
        };
        static readonly Dictionary<string, int> _layers = new Dictionary<string, int>(_builtIn);

        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        public static int NameToLayer(string layerName) => layerName != null && _layers.TryGetValue(layerName, out var i) ? i : -1;

        /// <summary>Defines a user layer, as the project's settings do (stand-in only).</summary>
        public static void Define(string layerName, int layer) => _layers[layerName] = layer;
    }
}
