// Stand-in for UnityEngine.Input: the mouse (touch maps to button 0) and keys, as state that the
// host or a test sets; a press or release shows as Down/Up for the one frame after it was set.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, A = 97, D = 100, S = 115, W = 119 }

    public static class Input
    {
        static readonly bool[] _held = new bool[3], _down = new bool[3], _up = new bool[3];
        static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>(), _keysDown = new HashSet<KeyCode>(), _keysUp = new HashSet<KeyCode>();
        static int _frame = -1;

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => _held[0] ? 1 : 0;

        public static bool GetMouseButton(int button) => _held[button];
        public static bool GetMouseButtonDown(int button) { Expire(); return _down[button]; }
        public static bool GetMouseButtonUp(int button) { Expire(); return _up[button]; }
        public static bool GetKey(KeyCode key) => _keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) { Expire(); return _keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { Expire(); return _keysUp.Contains(key); }

        /// <summary>Presses or releases a mouse button at a screen position (stand-in only).</summary>
        public static void SetMouse(int button, bool pressed, Vector3 position)
        {
            Expire();
            mousePosition = position;
            if (_held[button] == pressed) return;
            _held[button] = pressed;
            (pressed ? _down : _up)[button] = true;
            _frame = Time.frameCount + 1;
        }
        /// <summary>Presses or releases a key (stand-in only).</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            Expire();
            if (pressed ? !_keys.Add(key) : !_keys.Remove(key)) return;
            (pressed ? _keysDown : _keysUp).Add(key);
            _frame = Time.frameCount + 1;
        }

        static void Expire()
        {
            if (_frame < 0 || Time.frameCount <= _frame) return;
            for (int i = 0; i < 3; i++) _down[i] = _up[i] = false;
            _keysDown.Clear(); _keysUp.Clear();
            _frame = -1;
        }

        internal static void Reset()
        {
            for (int i = 0; i < 3; i++) _held[i] = _down[i] = _up[i] = false;
            _keys.Clear(); _keysDown.Clear(); _keysUp.Clear();
            _frame = -1; mousePosition = Vector3.zero; multiTouchEnabled = true;
        }
    }
}
