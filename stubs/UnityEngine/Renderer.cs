// Stand-in for Unity's renderers: data holders; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }
}

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
    }
}

namespace UnityEngine
{
    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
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
