// Stand-in for the Unity engine (headless): animator controllers read from plain descriptions in data/animators.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// A controller description, data/animators/&lt;name&gt;.json (comments and trailing commas allowed):
    /// <code>
    /// { "layer": "Base Layer",                      // optional, for full path names "Base Layer.State"
    ///   "unscaledTime": false,                      // optional: true runs the animator while Time.timeScale is 0
    ///   "parameters": [ { "name": "GoOpen", "type": "Trigger" },      // Bool | Float | Int | Trigger
    ///                   { "name": "IsOpen", "type": "Bool", "default": false } ],
    ///   "defaultState": "Hide",                     // optional: the first state otherwise
    ///   "states": [ { "name": "Hide", "length": 0.5, "loop": false, "speed": 1, "tag": "" } ],
    ///   // a state may carry "scale": [x, y, z], a pose of the transform's localScale reached over its length (a clip curve)
    ///   "transitions": [
    ///     { "from": "Any", "to": "Open", "when": [ "GoOpen" ], "duration": 0 },
    ///     { "from": "Open", "to": "Hide", "when": [ "!IsOpen", "Speed > 0.5", "IdleNo == 2" ] },
    ///     { "from": "Close", "to": "Exit", "exitTime": 1 } ] }
    /// </code>
    /// Conditions: "P" (bool true or trigger set), "!P" (bool false), "P &gt; x", "P &lt; x", "P == x", "P != x",
    /// "P &gt;= x", "P &lt;= x"; triggers are used up when their transition is taken. "exitTime" is the
    /// normalized time the source state must have reached; a transition with neither conditions nor
    /// exit time leaves at exit time 1. "duration" (seconds) is the blend time during which the state
    /// is "in transition"; "offset" the normalized start time in the target. "to": "Exit" goes back to
    /// the default state. An "Any" transition does not re-enter its own target unless "toSelf" is true.
    /// Transitions from Any are tried first, then those of the current state, in file order.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public sealed class State
        {
            public string name, tag;
            public float length = 1f, speed = 1f;
            public bool loop;
            public Vector3? scale;
            internal int FullHash, ShortHash, TagHash;
            internal List<Transition> transitions = new List<Transition>();

            internal static State Make(string name, float length, bool loop, string layer, float speed = 1f, string tag = "")
                => new State { name = name, length = length, loop = loop, speed = speed, tag = tag ?? "",
                    ShortHash = Animator.StringToHash(name), FullHash = Animator.StringToHash(layer + "." + name), TagHash = Animator.StringToHash(tag ?? "") };
        }

        internal sealed class Transition
        {
            public State from, to;   // from null: Any; to null: Exit
            public List<Condition> conditions = new List<Condition>();
            public float? exitTime;
            public float duration, offset;
            public bool toSelf;
        }

        internal sealed class Condition
        {
            public int hash; public string op; public double value;
            public bool Holds(double v)
            {
                switch (op)
                {
                    case "": return v != 0;
                    case "!": return v == 0;
                    case ">": return v > value;
                    case "<": return v < value;
                    case ">=": return v >= value;
                    case "<=": return v <= value;
                    case "==": return v == value;
                    case "!=": return v != value;
                }
                return false;
            }
        }

        // ---- the file as written ----
        sealed class FileParam { public string name, type; public JsonElement @default; }
        sealed class FileState { public string name, tag; public float length = 1f, speed = 1f; public bool loop; public float[] scale; }
        sealed class FileTransition { public string from, to; public List<string> when; public float? exitTime; public float duration, offset; public bool toSelf; }
        sealed class FileDesc { public bool unscaledTime; public string layer, defaultState; public List<FileParam> parameters; public List<FileState> states; public List<FileTransition> transitions; }

        internal readonly List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        readonly List<State> states = new List<State>();
        readonly Dictionary<int, State> byHash = new Dictionary<int, State>();
        readonly List<Transition> any = new List<Transition>();
        internal State DefaultState { get; private set; }
        internal bool unscaledTime;

        internal State Find(int hash) => byHash.TryGetValue(hash, out var s) ? s : null;

        internal IEnumerable<Transition> TransitionsFrom(State s)
        {
            foreach (var t in any) yield return t;
            foreach (var t in s.transitions) yield return t;
        }

        /// <summary>Reads data/animators/&lt;name&gt;.json (see the class summary for the format).</summary>
        public static RuntimeAnimatorController Load(string name)
        {
            string file = Path.Combine("animators", name + ".json");
            string path = FindDataFile(file) ?? throw new FileNotFoundException("No animator controller description data/" + file + " (set GAME_DATA_DIR or run below the project folder)");
            return FromJson(File.ReadAllText(path), name);
        }

        /// <summary>The data folder file: under GAME_DATA_DIR, else in a "data" folder found walking up from the current or the program's folder.</summary>
        internal static string FindDataFile(string relative)
        {
            string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (!string.IsNullOrEmpty(env)) { string p = Path.Combine(env, relative); if (File.Exists(p)) return p; }
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string p = Path.Combine(dir.FullName, "data", relative);
                    if (File.Exists(p)) return p;
                }
            return null;
        }

        /// <summary>Builds a controller from a description in the data file format.</summary>
        public static RuntimeAnimatorController FromJson(string json, string name = "")
        {
            var opt = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            var f = JsonSerializer.Deserialize<FileDesc>(json, opt);
            var c = new RuntimeAnimatorController { name = name, unscaledTime = f.unscaledTime };
            string layer = f.layer ?? "Base Layer";
            foreach (var p in f.parameters ?? new List<FileParam>())
            {
                var type = (AnimatorControllerParameterType)Enum.Parse(typeof(AnimatorControllerParameterType), p.type ?? "Bool", true);
                var d = new AnimatorControllerParameter { name = p.name, type = type };
                if (p.@default.ValueKind == JsonValueKind.True) d.defaultBool = true;
                else if (p.@default.ValueKind == JsonValueKind.Number) { d.defaultFloat = p.@default.GetSingle(); d.defaultInt = (int)d.defaultFloat; d.defaultBool = d.defaultFloat != 0; }
                c.parameters.Add(d);
            }
            foreach (var s in f.states ?? new List<FileState>())
            {
                var st = State.Make(s.name, s.length, s.loop, layer, s.speed, s.tag);
                if (s.scale != null) st.scale = new Vector3(s.scale[0], s.scale[1], s.scale[2]);
                c.states.Add(st); c.byHash[st.ShortHash] = st; c.byHash[st.FullHash] = st;
            }
            if (c.states.Count == 0) throw new FormatException("Animator controller '" + name + "' has no states");
            c.DefaultState = f.defaultState != null ? c.Named(f.defaultState) : c.states[0];
            foreach (var ft in f.transitions ?? new List<FileTransition>())
            {
                var t = new Transition { to = ft.to == "Exit" ? null : c.Named(ft.to), exitTime = ft.exitTime, duration = ft.duration, offset = ft.offset, toSelf = ft.toSelf };
                foreach (string w in ft.when ?? new List<string>()) t.conditions.Add(c.ParseCondition(w));
                if (t.conditions.Count == 0 && t.exitTime == null) t.exitTime = 1f;
                if (ft.from == "Any") c.any.Add(t);
                else { t.from = c.Named(ft.from); t.from.transitions.Add(t); }
            }
            return c;
        }

        State Named(string stateName) => Find(Animator.StringToHash(stateName)) ?? throw new FormatException("Animator controller '" + name + "': no state '" + stateName + "'");

        Condition ParseCondition(string text)
        {
            string[] w = text.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var c = new Condition();
            string param;
            if (w.Length == 3) { param = w[0]; c.op = w[1]; c.value = double.Parse(w[2], CultureInfo.InvariantCulture); }
            else if (w.Length == 1) { c.op = w[0].StartsWith("!") ? "!" : ""; param = w[0].TrimStart('!'); }
            else throw new FormatException("Animator controller '" + name + "': bad condition '" + text + "'");
            if (Array.IndexOf(new[] { "", "!", ">", "<", ">=", "<=", "==", "!=" }, c.op) < 0)
                throw new FormatException("Animator controller '" + name + "': bad operator in '" + text + "'");
            c.hash = Animator.StringToHash(param);
            if (!parameters.Exists(p => p.name == param))
                parameters.Add(new AnimatorControllerParameter { name = param, type = w.Length == 1 ? AnimatorControllerParameterType.Bool : AnimatorControllerParameterType.Float });
            return c;
        }
    }
}
