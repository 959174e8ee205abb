// Stand-in for the Unity engine (headless): JsonUtility with the engine's field rules (parsing handed to System.Text.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // ---- which fields the engine serializes ----
        static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var r)) return r;
                bool engineStruct = type.IsValueType && type.Assembly == typeof(Object).Assembly;
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !(t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)); t = t.BaseType) chain.Insert(0, t);
                var list = new List<FieldInfo>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Backing fields of auto-properties are always skipped here, even when
                        // marked with [field: SerializeField]; Unity serializes such a field under
                        // its generated name.
                        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || f.Name.Contains('<')) continue;
                        if (!engineStruct && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!Supported(f.FieldType, 0)) continue;
                        list.Add(f);
                    }
                s_Fields[type] = r = list.ToArray();
                return r;
            }
        }
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool Supported(Type t, int nest)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return !t.IsPointer && t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return nest == 0 && t.GetArrayRank() == 1 && Supported(t.GetElementType(), 1);
            if (IsList(t)) return nest == 0 && Supported(t.GetGenericArguments()[0], 1);
            return IsComposite(t);
        }
        static bool IsComposite(Type t) =>
            !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && !t.IsPrimitive &&
            (t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(Object).Assembly)) &&
            (t.Namespace == null || !t.Namespace.StartsWith("System"));

        // ---- writing ----
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            if (obj is Object uo && !uo) return "";
            var t = obj.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsArray || IsList(t) || t.IsEnum) return "{}";
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true }))
                WriteObject(w, obj, t, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
        {
            w.WriteStartObject();
            if (depth <= MaxDepth)
                foreach (var f in Fields(t))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, obj == null ? null : f.GetValue(obj), f.FieldType, depth);
                }
            w.WriteEndObject();
        }
        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (t == typeof(float)) { WriteFloat(w, (float)v); return; }
            if (t == typeof(double)) { WriteDouble(w, (double)v); return; }
            if (t == typeof(char)) { w.WriteNumberValue((char)v); return; }
            if (t == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
            if (t.IsPrimitive || t == typeof(decimal)) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject(); w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0); w.WriteEndObject();
                return;
            }
            if (t.IsArray || IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null) foreach (var e in (IEnumerable)v) WriteValue(w, e, et, depth + 1);
                w.WriteEndArray();
                return;
            }
            if (v == null && !t.IsValueType && depth < MaxDepth) v = New(t);
            WriteObject(w, v, t, depth + 1);
        }
        static void WriteFloat(Utf8JsonWriter w, float f)
        {
            if (float.IsNaN(f) || float.IsInfinity(f)) w.WriteRawValue(f.ToString(CultureInfo.InvariantCulture), true);
            else w.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture), true);
        }
        static void WriteDouble(Utf8JsonWriter w, double d)
        {
            if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteRawValue(d.ToString(CultureInfo.InvariantCulture), true);
            else w.WriteRawValue(d.ToString("R", CultureInfo.InvariantCulture), true);
        }

        // ---- reading ----
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(MonoBehaviour).IsAssignableFrom(type) || (typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type)))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : New(type);
            using var doc = Parse(json);
            return Populate(target, type, doc.RootElement, 0);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite.GetType().IsValueType) throw new ArgumentException("Cannot overwrite a value type.");
            using var doc = Parse(json);
            Populate(objectToOverwrite, objectToOverwrite.GetType(), doc.RootElement, 0);
        }
        static JsonDocument Parse(string json)
        {
            try { return JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip, MaxDepth = 256 }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static object Populate(object target, Type t, JsonElement e, int depth)
        {
            if (e.ValueKind != JsonValueKind.Object || depth > MaxDepth) return target;
            foreach (var f in Fields(t))
            {
                if (!TryGet(e, f, out var ve)) continue;
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;   // references are not restored from text
                f.SetValue(target, Read(ve, f.FieldType, f.GetValue(target), depth));
            }
            return target;
        }
        static bool TryGet(JsonElement e, FieldInfo f, out JsonElement ve)
        {
            if (e.TryGetProperty(f.Name, out ve)) return true;
            foreach (FormerlySerializedAsAttribute a in f.GetCustomAttributes(typeof(FormerlySerializedAsAttribute), false))
                if (e.TryGetProperty(a.oldName, out ve)) return true;
            return false;
        }

        static object Read(JsonElement e, Type t, object existing, int depth)
        {
            if (t == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? "" : e.GetRawText();
            if (t == typeof(bool))
                return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0) || (e.ValueKind == JsonValueKind.String && bool.TryParse(e.GetString(), out var b) && b);
            if (t.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.String && Enum.TryParse(t, e.GetString(), true, out var ev)) return ev;
                return Enum.ToObject(t, (long)Number(e));
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                double d = Number(e);
                if (t == typeof(float)) return (float)d;
                if (t == typeof(double)) return d;
                if (t == typeof(long) && e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out var l)) return l;
                if (t == typeof(ulong) && e.ValueKind == JsonValueKind.Number && e.TryGetUInt64(out var ul)) return ul;
                if (t == typeof(char)) return (char)(int)d;
                return Convert.ChangeType(Math.Truncate(d), t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray || IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array)
                    foreach (var x in e.EnumerateArray())
                        items.Add(typeof(Object).IsAssignableFrom(et) ? null : Read(x, et, null, depth + 1));
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in items) list.Add(x);
                return list;
            }
            if (e.ValueKind != JsonValueKind.Object) return existing ?? (t.IsValueType ? Activator.CreateInstance(t) : New(t));
            object target = existing ?? New(t);
            return Populate(target, t, e, depth + 1);
        }
        static double Number(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return 1;
                case JsonValueKind.String:
                    var s = e.GetString();
                    return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : s == "NaN" ? double.NaN : 0;
                default: return 0;
            }
        }
    }
}
