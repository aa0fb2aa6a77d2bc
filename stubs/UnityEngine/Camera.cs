// Stand-in for UnityEngine.Camera: projection between the screen (Screen.width x height pixels)
// and the world, perspective or orthographic. Nothing is rendered.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public class Camera : Behaviour
    {
        public float depth;
        public bool orthographic;
        public float orthographicSize = 5;
        public float fieldOfView = 60;
        public RenderTexture targetTexture;

        public static Camera main => Engine.FindObjects(typeof(Camera)).Cast<Camera>().Where(c => c.enabled && c.CompareTag("MainCamera")).OrderByDescending(c => c.depth).FirstOrDefault();
        /// <summary>
        /// aspect always comes from the screen here and has no setter; Unity's can be set and
        /// follows the camera's own viewport.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>
        /// Render draws nothing here, so targetTexture stays blank, unlike Unity, which renders the
        /// camera's view into that texture.
        /// </summary>
        public void Render() { }

        float Tan => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        Vector2 Ndc(Vector3 s) => new Vector2(2 * s.x / Screen.width - 1, 2 * s.y / Screen.height - 1);

        public Ray ScreenPointToRay(Vector3 s)
        {
            var n = Ndc(s); var t = transform;
            if (orthographic) return new Ray(t.position + t.right * n.x * orthographicSize * aspect + t.up * n.y * orthographicSize, t.forward);
            return new Ray(t.position, t.forward + t.right * n.x * Tan * aspect + t.up * n.y * Tan);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var n = Ndc(s); var t = transform;
            if (orthographic) return t.position + t.right * n.x * orthographicSize * aspect + t.up * n.y * orthographicSize + t.forward * s.z;
            return t.position + (t.forward + t.right * n.x * Tan * aspect + t.up * n.y * Tan) * s.z;
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float nx, ny;
            if (orthographic) { nx = l.x / (orthographicSize * aspect); ny = l.y / orthographicSize; }
            else { var z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z; nx = l.x / (z * Tan * aspect); ny = l.y / (z * Tan); }
            return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, l.z);
        }
    }

    public class Texture : Object { public virtual int width { get; set; } public virtual int height { get; set; } }
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }
}
