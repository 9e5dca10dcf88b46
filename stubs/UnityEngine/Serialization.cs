// Stand-in for the Unity engine (not the real engine): which fields Unity's serializer keeps.
// Used by Instantiate's copy, by AddComponent's empty values and by JsonUtility.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The fields Unity serializes on a script or a [Serializable] type: public or
        /// [SerializeField], not static, const, readonly or [NonSerialized], of a serializable type.</summary>
        public static IEnumerable<FieldInfo> Of(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (IsSerializable(f.FieldType)) yield return f;
                }
        }

        /// <summary>Every instance field of a type, for the engine's own components, which copy whole.</summary>
        public static IEnumerable<FieldInfo> All(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsNotSerialized && !f.IsLiteral) yield return f;
        }

        public static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            return t.IsSerializable || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }

        /// <summary>As Unity does when a component is added: null arrays, Lists and [Serializable]
        /// class fields become empty values.</summary>
        public static void FillNulls(object target)
        {
            foreach (FieldInfo f in Of(target.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || f.GetValue(target) != null) continue;
                if (t == typeof(string)) f.SetValue(target, string.Empty);
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else
                {
                    object v = Activator.CreateInstance(t, true);
                    FillNulls(v);
                    f.SetValue(target, v);
                }
            }
        }
    }
}
