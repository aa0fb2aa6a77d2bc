// Stand-in for Unity's audio: an AudioSource holds its settings and knows whether it is playing;
// nothing is heard. A clip that does not loop stops when its length has passed.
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

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipChain = true) { this.width = width; this.height = height; }
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    /// <summary>Immediate-mode GUI: nothing is drawn.</summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawTexture(Rect position, Texture image) { }
    }
}
