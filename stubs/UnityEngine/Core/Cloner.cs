// Stand-in for the Unity engine (headless): Instantiate (copies a whole hierarchy and points references inside it at the copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Copies an Object for Instantiate. A ScriptableObject, or any other Object not tied to a
    /// GameObject, is cloned on its own with MemberwiseClone. A GameObject or Component has its
    /// whole GameObject tree rebuilt by CopyTree, which fills one reference-keyed map from each
    /// source object to its copy. Remap then rewrites the copied components' fields through that
    /// map: references into the hierarchy point at the copies, and arrays, Lists and Serializable
    /// non-System classes are duplicated. Because copies start as MemberwiseClone, fields that
    /// Unity's serializer would not copy are carried over here, unlike Unity, and references of
    /// other types stay shared between original and clone.
    /// </summary>
    internal static class Cloner
    {
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<Type> s_EngineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject), typeof(ScriptableObject) };

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (parent is not null && parent.m_Destroyed) parent = null;
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)so.EngineMemberwiseClone();
                Fresh(copy);
                var map0 = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [so] = copy };
                Remap(copy, map0);
                copy.SetEngineName(so.GetEngineName() + "(Clone)");
                copy.OnEngineCopied();
                Registry.AddScriptable(copy);
                Messaging.InvokeByName(copy, "Awake", null, false);
                Messaging.InvokeByName(copy, "OnEnable", null, false);
                return copy;
            }
            GameObject srcRoot = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcRoot == null)
            {
                var plain = original.EngineMemberwiseClone();
                Fresh(plain);
                Remap(plain, new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = plain });
                plain.SetEngineName(original.GetEngineName() + "(Clone)");
                plain.OnEngineCopied();
                return plain;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            var root = CopyTree(srcRoot, map, made);
            root.SetEngineName(srcRoot.GetEngineName() + "(Clone)");

            // remap every field of the copies that points into the copied hierarchy
            foreach (var go in made)
                foreach (var c in go.m_Components) if (!(c is Transform)) Remap(c, map);

            // place it
            var rt = root.m_Transform;
            var srcT = srcRoot.m_Transform;
            Vector3 wp = position ?? srcT.position; Quaternion wr = rotation ?? srcT.rotation;
            Vector3 ws = srcT.lossyScale;
            SceneData scene = parent != null ? parent.m_GameObject.m_Scene : SceneRegistry.TargetScene;
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
                SceneRegistry.SetSceneRecursive(root, scene);
            }
            else SceneRegistry.AddRoot(scene, root);
            if (position.HasValue || parent == null || worldSpace)
            {
                rt.rotation = wr; rt.position = wp;
                if (!position.HasValue)
                {
                    var ps = parent != null ? parent.lossyScale : Vector3.one;
                    rt.m_LocalScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
                }
            }

            foreach (var go in made)
                foreach (var c in go.m_Components.ToArray())
                    try { c.OnEngineCopied(); } catch (Exception e) { Lifecycle.Report(e, c); }
            if (root.activeInHierarchy) Lifecycle.HierarchyActiveChanged(root);

            return original is GameObject ? root : (Object)map[original];
        }

        static void Fresh(Object o)
        {
            o.m_InstanceID = Object.NextId();
            o.m_Destroyed = o.m_Dying = false;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<GameObject> made)
        {
            var go = new GameObject((SceneData)null, src.m_Transform is RectTransform);
            made.Add(go);
            map[src] = go;
            go.SetEngineName(src.GetEngineName());
            go.tag = src.tag; go.layer = src.layer; go.m_ActiveSelf = src.m_ActiveSelf; go.isStatic = src.isStatic; go.hideFlags = src.hideFlags;
            var t = go.m_Transform; var st = src.m_Transform;
            map[st] = t;
            if (st is RectTransform srt) ((RectTransform)t).CopyRect(srt);
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)c.EngineMemberwiseClone();
                Fresh(copy);
                copy.m_GameObject = null;
                copy.m_EngineLive = false;
                if (copy is MonoBehaviour mb) { mb.m_Awoken = mb.m_Live = mb.m_Started = mb.m_StartQueued = false; }
                map[c] = copy;
                Lifecycle.Attach(go, copy);
            }
            foreach (var ch in st.m_Children)
            {
                if (ch.m_Destroyed) continue;
                var cg = CopyTree(ch.m_GameObject, map, made);
                cg.m_Transform.m_Parent = t;
                t.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var f)) return f;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && !s_EngineBases.Contains(t); t = t.BaseType)
                    foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!fi.IsInitOnly || fi.FieldType.IsArray || IsList(fi.FieldType) || IsPlain(fi.FieldType)) if (!fi.IsLiteral && Interesting(fi.FieldType)) list.Add(fi);
                s_Fields[type] = f = list.ToArray();
                return f;
            }
        }
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsPlain(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                                       && t != typeof(string) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        static readonly Dictionary<Type, bool> s_Interesting = new Dictionary<Type, bool>();
        static bool Interesting(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (typeof(Object).IsAssignableFrom(t) || t.IsArray || IsList(t) || t == typeof(object) || t.IsInterface) return true;
            if (!IsPlain(t)) return false;
            lock (s_Interesting)
            {
                if (s_Interesting.TryGetValue(t, out var r)) return r;
                s_Interesting[t] = false;   // cycles
                r = !t.IsValueType || t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => Interesting(f.FieldType));
                s_Interesting[t] = r;
                return r;
            }
        }

        /// <summary>Rewrites the fields of a copied component (or plain object) so references into the copied hierarchy point at the copies.</summary>
        static void Remap(object target, Dictionary<object, object> map)
        {
            foreach (var f in FieldsOf(target.GetType()))
            {
                var v = f.GetValue(target);
                if (v == null) continue;
                var nv = Value(v, map, 0);
                if (!ReferenceEquals(nv, v) || f.FieldType.IsValueType) f.SetValue(target, nv);
            }
        }

        static object Value(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : v;
            if (depth > 10) return v;
            var t = v.GetType();
            if (t.IsArray)
            {
                if (map.TryGetValue(v, out var done)) return done;
                var a = (Array)v;
                var et = t.GetElementType();
                var copy = (Array)a.Clone();
                map[v] = copy;
                if (Interesting(et) && a.Rank == 1)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Value(copy.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                if (map.TryGetValue(v, out var done)) return done;
                var l = (IList)Activator.CreateInstance(t);
                map[v] = l;
                bool deep = Interesting(t.GetGenericArguments()[0]);
                foreach (var e in (IList)v) l.Add(deep ? Value(e, map, depth + 1) : e);
                return l;
            }
            if (IsPlain(t) && Interesting(t))
            {
                if (!t.IsValueType && map.TryGetValue(v, out var done)) return done;
                var copy = s_MemberwiseClone.Invoke(v, null);
                if (!t.IsValueType) map[v] = copy;
                Remap(copy, map);
                return copy;
            }
            return v;
        }
    }
}
