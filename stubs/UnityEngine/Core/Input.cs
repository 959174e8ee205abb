// Stand-in for the Unity engine (headless): Input (keys, mouse and joystick buttons, axes) set by the host or a test.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // physical state as set by the host/test, and what the current frame sees
        static readonly HashSet<string> s_Held = new HashSet<string>(), s_PressedPending = new HashSet<string>(), s_ReleasedPending = new HashSet<string>(), s_ReleaseLater = new HashSet<string>();
        static HashSet<string> s_Frame = new HashSet<string>(), s_Down = new HashSet<string>(), s_Up = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>(StringComparer.Ordinal);
        static Vector3 s_Mouse;

        // the engine's default virtual buttons and axes
        static readonly Dictionary<string, string[]> s_Buttons = new Dictionary<string, string[]>
        {
            ["Submit"] = new[] { "Return", "KeypadEnter", "JoystickButton0" },
            ["Cancel"] = new[] { "Escape", "JoystickButton1" },
            ["Fire1"] = new[] { "LeftControl", "Mouse0", "JoystickButton0" },
            ["Fire2"] = new[] { "LeftAlt", "Mouse1", "JoystickButton1" },
            ["Fire3"] = new[] { "LeftShift", "Mouse2", "JoystickButton2" },
            ["Jump"] = new[] { "Space", "JoystickButton3" },
        };
        static readonly Dictionary<string, string[]> s_KeyAxes = new Dictionary<string, string[]>
        {
            ["Horizontal"] = new[] { "LeftArrow", "A", "RightArrow", "D" },   // negative, negative, positive, positive
            ["Vertical"] = new[] { "DownArrow", "S", "UpArrow", "W" },
        };

        // ---- host / test side ----
        /// <summary>Holds a key or button down (KeyCode name such as "Return", "Z", "Mouse0", "JoystickButton0", or a virtual button name such as "Submit"). Seen from the next frame.</summary>
        public static void Press(string name)
        {
            name = Canon(name);
            if (s_Held.Add(name)) s_PressedPending.Add(name);
            s_ReleaseLater.Remove(name);
        }
        /// <summary>Lets a key go. A key pressed and released between two frames is still seen down for one frame.</summary>
        public static void Release(string name)
        {
            name = Canon(name);
            if (!s_Held.Contains(name)) return;
            if (s_PressedPending.Contains(name)) { s_ReleaseLater.Add(name); return; }
            s_Held.Remove(name); s_ReleasedPending.Add(name);
        }
        public static void ReleaseAll() { foreach (var k in new List<string>(s_Held)) Release(k); foreach (var a in new List<string>(s_Axes.Keys)) s_Axes[a] = 0f; }
        /// <summary>Sets an axis value (e.g. "Horizontal", "Vertical", "Mouse X"), -1..1.</summary>
        public static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;

        internal static void BeginFrame()
        {
            s_Down = new HashSet<string>(s_PressedPending);
            s_Up = new HashSet<string>(s_ReleasedPending);
            s_PressedPending.Clear(); s_ReleasedPending.Clear();
            s_Frame = new HashSet<string>(s_Held);
            foreach (var k in s_ReleaseLater) { s_Held.Remove(k); s_ReleasedPending.Add(k); }
            s_ReleaseLater.Clear();
        }
        internal static void ResetAll()
        {
            s_Held.Clear(); s_PressedPending.Clear(); s_ReleasedPending.Clear(); s_ReleaseLater.Clear();
            s_Frame = new HashSet<string>(); s_Down = new HashSet<string>(); s_Up = new HashSet<string>();
            s_Axes.Clear(); s_Mouse = Vector3.zero;
        }

        static string Canon(string name)
        {
            if (name == null) return "";
            if (Enum.TryParse(name, false, out KeyCode k) && !int.TryParse(name, out _)) return k.ToString();
            return name;
        }

        static bool In(HashSet<string> set, KeyCode key)
        {
            var n = key.ToString();
            if (set.Contains(n)) return true;
            int v = (int)key;
            if (v >= 330 && v < 350)        // any joystick
                for (int j = 1; j <= 8; j++) if (set.Contains(((KeyCode)(v + 20 * j)).ToString())) return true;
            if (v >= 350 && v < 370)        // joystick 1 is the one pad a host or test drives
                return set.Contains(((KeyCode)(v - 20)).ToString());
            return false;
        }

        // ---- game side ----
        public static bool GetKey(KeyCode key) => In(s_Frame, key);
        public static bool GetKeyDown(KeyCode key) => In(s_Down, key);

        public static bool GetMouseButtonDown(int button) => s_Down.Contains("Mouse" + button);

        static bool Button(HashSet<string> set, string buttonName)
        {
            if (set.Contains(buttonName)) return true;
            if (s_Buttons.TryGetValue(buttonName, out var keys))
                foreach (var k in keys) if (In(set, (KeyCode)Enum.Parse(typeof(KeyCode), k))) return true;
            if (s_KeyAxes.TryGetValue(buttonName, out var axisKeys))
                foreach (var k in axisKeys) if (set.Contains(k)) return true;
            return false;
        }
        public static bool GetButtonDown(string buttonName) => Button(s_Down, buttonName);

        static float Axis(string axisName) => s_Axes.TryGetValue(axisName, out var v) ? Mathf.Clamp(v, -1f, 1f) : 0f;
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static float GetAxisRaw(string axisName)
        {
            float v = Axis(axisName);
            if (v != 0f || !s_KeyAxes.TryGetValue(axisName, out var keys)) return v;
            float k = 0f;
            if (s_Frame.Contains(keys[0]) || s_Frame.Contains(keys[1])) k -= 1f;
            if (s_Frame.Contains(keys[2]) || s_Frame.Contains(keys[3])) k += 1f;
            return k;
        }
    }
}
