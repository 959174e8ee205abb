// Stand-in for the Unity engine (headless): the immediate-mode debug GUI. Nothing is drawn; a host
// or test may click a button or toggle by its label, and the next OnGUI pass sees that click.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        internal static readonly HashSet<string> Clicks = new HashSet<string>();
        /// <summary>The texts of the boxes, labels, buttons and toggles of the last OnGUI pass, in order.</summary>
        public static readonly List<string> Shown = new List<string>();
        public static void Box(Rect position, string text) { Shown.Add(text); }
        /// <summary>Clicks the button or toggle with this label on the next OnGUI pass.</summary>
        public static void Click(string label) { Clicks.Add(label); }
        internal static bool Take(string label) { Shown.Add(label); return Clicks.Remove(label); }
        /// <summary>The engine loop calls OnGUI between these; a click no control took is dropped.</summary>
        internal static void BeginPass() { Shown.Clear(); }
        internal static void EndPass() { Clicks.Clear(); }
    }

    public static class GUILayout
    {
        public static void Space(float pixels) { }
        public static void Label(string text) { GUI.Shown.Add(text); }
        public static bool Button(string text) { return GUI.Take(text); }
        public static bool Toggle(bool value, string text) { return GUI.Take(text) ? !value : value; }
    }
}
