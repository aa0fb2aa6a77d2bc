// Stand-in for Unity's audio: an AudioSource holds its settings and knows whether it is playing;
// nothing is heard. A clip that does not loop stops when its length has passed.
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1;
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        /// <summary>
        /// playOnAwake is never read here, so nothing starts playing when the object awakes; in
        /// Unity a source with a clip and playOnAwake set starts playing on its own.
        /// </summary>
        public bool mute, loop, playOnAwake = true;
        float _startedAt = -1, _pausedAt = -1;

        public bool isPlaying => _startedAt >= 0 && _pausedAt < 0 && (loop || clip == null || Time.unscaledTime - _startedAt < clip.length);
        public void Play() { _startedAt = Time.unscaledTime; _pausedAt = -1; }
        public void Stop() { _startedAt = -1; _pausedAt = -1; }
        public void Pause() { if (isPlaying) _pausedAt = Time.unscaledTime; }
        public void UnPause() { if (_pausedAt >= 0) { _startedAt += Time.unscaledTime - _pausedAt; _pausedAt = -1; } }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Evaluated by straight lines between its keys.</summary>
    [System.Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
            return keys[keys.Length - 1].value;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; } = "";
    }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5, RGBA32 = 4 }

    /// <summary>Pixels in memory. Nothing is rendered, so what ReadPixels reads is blank (black).</summary>
    public class Texture2D : Texture
    {
        Color[] _pixels;
        /// <summary>
        /// format, mipChain and linear are ignored here and every pixel is kept as a Color, whereas
        /// Unity stores the texture in the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipChain = true, bool linear = false)
        {
            this.width = width; this.height = height;
            _pixels = new Color[width * height];
        }
        public void SetPixel(int x, int y, Color color) => _pixels[y * width + x] = color;
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                for (int x = 0; x < (int)source.width && destX + x < width; x++) _pixels[(destY + y) * width + destX + x] = Color.black;
        }
        /// <summary>
        /// Apply does nothing here, while Unity uploads the pixels to the GPU; SetPixel already
        /// writes the array that EncodeToPNG reads, so no call order depends on it.
        /// </summary>
        public void Apply() { }

        /// <summary>A PNG file of the pixels (8-bit RGBA).</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new System.IO.MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = _pixels[y * width + x];
                    foreach (var v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)(Mathf.Clamp01(v) * 255));
                }
            }
            var z = new System.IO.MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new System.IO.MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            void Chunk(string type, byte[] data)
            {
                var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
                png.Write(BigEndian(data.Length));
                png.Write(body);
                png.Write(BigEndian((int)Crc(body)));
            }
            Chunk("IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk("IDAT", z.ToArray());
            Chunk("IEND", new byte[0]);
            return png.ToArray();
        }
        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        static uint Crc(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (var b in data) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
            return c ^ 0xFFFFFFFF;
        }
    }

    /// <summary>Immediate-mode GUI: nothing is drawn and no button is ever pressed.</summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawTexture(Rect position, Texture image) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text, GUIStyle style) => false;
    }
    public static class GUIUtility { public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot) { } }
    public class GUIStyleState { public Color textColor; }
    public class GUIStyle { public int fontSize; public GUIStyleState normal = new GUIStyleState(); }
}

namespace UnityEngine.Profiling
{
    /// <summary>Memory figures of the managed heap.</summary>
    public static class Profiler
    {
        public static long GetTotalAllocatedMemoryLong() => System.GC.GetTotalMemory(false);
        public static long GetTotalReservedMemoryLong() => System.GC.GetGCMemoryInfo().HeapSizeBytes;
        public static long GetTotalUnusedReservedMemoryLong() => System.Math.Max(0, GetTotalReservedMemoryLong() - GetTotalAllocatedMemoryLong());
    }
}
