// Stand-in for Unity's serializer, the part the game relies on: which fields Unity keeps (public
// or [SerializeField] instance fields, not [NonSerialized], of a type Unity can keep), how a new
// component's or asset's kept fields start (no null strings, lists, arrays or [Serializable]
// objects), and the deep copy Instantiate makes of them. JsonUtility uses the same rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        const int MaxDepth = 10;
        static Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        internal static object Skip = new object();

        internal static FieldInfo[] Fields(Type type)
        {
            lock (cache)
            {
                if (cache.TryGetValue(type, out FieldInfo[] found)) return found;
                var list = new List<FieldInfo>();
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (Keepable(f.FieldType)) list.Add(f);
                    }
                return cache[type] = list.ToArray();
            }
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        internal static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null; }
        internal static bool IsComposite(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool Keepable(Type t)
        {
            if (t.IsArray || IsList(t))
            {
                Type e = ElementType(t);
                return !e.IsArray && !IsList(e) && Keepable(e);
            }
            // A field declared as object counts as kept here, so Instantiate carries it into the
            // copy, unlike Unity, whose serializer does not keep System.Object fields and leaves
            // them as the new component's initializers set them.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(object)
                || typeof(Object).IsAssignableFrom(t) || IsComposite(t);
        }

        internal static object Create(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        /// <summary>Fills the kept fields that are null, as Unity does for a new object.</summary>
        internal static void InitFields(object obj, int depth)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (f.GetValue(obj) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(obj, string.Empty);
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(obj, Activator.CreateInstance(t));
                else if (IsComposite(t) && !t.IsValueType && depth < MaxDepth)
                {
                    object value = Create(t);
                    InitFields(value, depth + 1);
                    f.SetValue(obj, value);
                }
            }
        }

        /// <summary>Copies the kept fields; references into the copied hierarchy point at the copy.</summary>
        internal static void CopyFields(object from, object to, IDictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                object value = CopyValue(f.GetValue(from), map, depth);
                if (value != Skip) f.SetValue(to, value);
            }
        }

        static object CopyValue(object value, IDictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            // A struct is returned as it is, so an Object reference held inside a [Serializable]
            // struct still points into the original hierarchy after Instantiate, unlike Unity,
            // which points such references at the copy.
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || value is string) return value;
            if (depth >= MaxDepth) return Skip;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (!IsComposite(t)) return value;
            object clone = Create(t);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }
}
