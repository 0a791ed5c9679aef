// Plumbing of the engine stand-in: creates components and assets as Unity's serializer leaves them (serialized fields never null) and copies them for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Fill and Copy stop descending at this depth, which is lower than the nesting limit of 10
        /// in Unity's serializer. Fill creates no deeper [Serializable] values, and Copy leaves
        /// deeper values as the copy already has them.
        /// </summary>
        const int MaxDepth = 7;
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Parameterless constructor of any access if there is one (field initializers run), else no constructor at all.</summary>
        internal static object New(Type t)
        {
            ConstructorInfo c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            object o = c != null ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
            if (o is Object u) Object.Adopt(u);
            return o;
        }

        /// <summary>Serialized fields: public or [SerializeField], not static, readonly or [NonSerialized];
        /// every field for the stand-in's own types (they keep their state in them).</summary>
        static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] fields;
            if (s_fields.TryGetValue(t, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type k = t; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component) && k != typeof(Behaviour) && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject); k = k.BaseType)
            {
                bool engine = k.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) list.Add(f);
            }
            return s_fields[t] = list.ToArray();
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsUserType(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.ContainsGenericParameters
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static bool IsPlainClass(Type t) { return t.IsClass && !t.IsArray && IsUserType(t); }

        static bool IsUnityAction(Type t)
        {
            return t == typeof(Events.UnityAction) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Events.UnityAction<>);
        }

        /// <summary>Fills null serialized strings, arrays, lists and [Serializable] class values, as a scene or prefab would.</summary>
        internal static void Fill(object o) { Fill(o, 0); }

        static void Fill(object o, int depth)
        {
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                object v = f.GetValue(o);
                if (v != null)
                {
                    if (depth + 1 >= MaxDepth) continue;
                    if (IsPlainClass(v.GetType())) Fill(v, depth + 1);
                    else if (v is IList items && (v is Array || IsList(v.GetType())))
                        foreach (object e in items)
                            if (e != null && IsPlainClass(e.GetType())) Fill(e, depth + 1);
                    continue;
                }
                Type t = f.FieldType;
                if (t == typeof(string)) v = "";
                else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (IsList(t)) v = Activator.CreateInstance(t);
                else if (IsPlainClass(t) && depth + 1 < MaxDepth)
                {
                    v = New(t);
                    Fill(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }

        /// <summary>Copies serialized fields (and Behaviour.enabled); Object references found in the map point at their clones.</summary>
        internal static void Copy(object src, object dst, Dictionary<Object, Object> map) { Copy(src, dst, map, 0); }

        static void Copy(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                object v = Value(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
            if (src is Behaviour b) ((Behaviour)dst).m_enabled = b.m_enabled;
        }

        static object Value(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (v is string || t.IsPrimitive || t.IsEnum) return v;
            if (v is Delegate call && IsUnityAction(t)) return call.Target is Object target && map.TryGetValue(target, out Object clone) ? Delegate.CreateDelegate(t, clone, call.Method) : v;
            if (v is Delegate || depth + 1 >= MaxDepth) return Skip;
            if (v is Array a)
            {
                if (a.Rank != 1) return Skip;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = Value(a.GetValue(i), map, depth + 1);
                    if (e != Skip) n.SetValue(e, i);
                }
                return n;
            }
            if (IsList(t))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e = Value(item, map, depth + 1);
                    if (e != Skip) n.Add(e);
                }
                return n;
            }
            if (t.IsValueType && (!IsUserType(t) || t.Assembly == typeof(Object).Assembly)) return v;
            if (!IsUserType(t)) return Skip;
            object copy = t.IsValueType ? v : New(t);
            Copy(v, copy, map, depth + 1);
            return copy;
        }
    }
}
