// Stand-in for UnityEngine.Input: the mouse (touch maps to button 0) and keys, as state that the
// host or a test sets; a press or release shows as Down/Up during the one frame after it was set.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, A = 97, D = 100, S = 115, W = 119 }

    public static class Input
    {
        static readonly bool[] _held = new bool[3];
        static readonly int[] _downFrame = new int[3], _upFrame = new int[3];
        static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> _keyDownFrame = new Dictionary<KeyCode, int>(), _keyUpFrame = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetMouseButton(int button) => _held[button];
        public static bool GetMouseButtonDown(int button) => _downFrame[button] == Time.frameCount;
        public static bool GetMouseButtonUp(int button) => _upFrame[button] == Time.frameCount;
        public static bool GetKeyDown(KeyCode key) => _keyDownFrame.TryGetValue(key, out var f) && f == Time.frameCount;

        /// <summary>Presses or releases a mouse button at a screen position (stand-in only).</summary>
        public static void SetMouse(int button, bool pressed, Vector3 position)
        {
            mousePosition = position;
            if (_held[button] == pressed) return;
            _held[button] = pressed;
            (pressed ? _downFrame : _upFrame)[button] = Time.frameCount + 1;
        }
        /// <summary>Presses or releases a key (stand-in only).</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed ? !_keys.Add(key) : !_keys.Remove(key)) return;
            (pressed ? _keyDownFrame : _keyUpFrame)[key] = Time.frameCount + 1;
        }

        internal static void Reset()
        {
            for (int i = 0; i < 3; i++) { _held[i] = false; _downFrame[i] = _upFrame[i] = -1; }
            _keys.Clear(); _keyDownFrame.Clear(); _keyUpFrame.Clear();
            mousePosition = Vector3.zero; multiTouchEnabled = true;
        }
    }
}
