// Stand-in for the Unity engine (not the real engine): JsonUtility, reading and writing the fields Unity serializes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return string.Empty;
            var stream = new MemoryStream();
            // An engine object such as a GameObject or Transform is written here as its public
            // fields, while Unity's ToJson throws an ArgumentException for engine types.
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(writer, obj.GetType(), obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                Overwrite(doc.RootElement, objectToOverwrite);
        }

        /// <summary>Serialization.Of for script types; the engine's own structs keep their public fields.
        /// References to engine objects are left out, as Unity writes only their instance ids.</summary>
        static IEnumerable<FieldInfo> FieldsOf(Type type)
        {
            IEnumerable<FieldInfo> fields = type.Assembly == typeof(Object).Assembly
                ? type.GetFields(BindingFlags.Public | BindingFlags.Instance)
                : Serialization.Of(type);
            return fields.Where(f => !typeof(Object).IsAssignableFrom(ElementOf(f.FieldType) ?? f.FieldType));
        }

        static Type ElementOf(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static void Write(Utf8JsonWriter w, Type t, object v)
        {
            if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(string)) w.WriteStringValue((string)v ?? string.Empty);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsPrimitive || t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (ElementOf(t) is Type element)
            {
                w.WriteStartArray();
                if (v != null)
                    foreach (object item in (IList)v) Write(w, element, item);
                w.WriteEndArray();
            }
            else
            {
                v ??= Activator.CreateInstance(t, true);
                w.WriteStartObject();
                foreach (FieldInfo f in FieldsOf(t))
                {
                    w.WritePropertyName(f.Name);
                    Write(w, f.FieldType, f.GetValue(v));
                }
                w.WriteEndObject();
            }
        }

        static void Overwrite(JsonElement json, object target)
        {
            foreach (FieldInfo f in FieldsOf(target.GetType()))
                if (json.TryGetProperty(f.Name, out JsonElement value))
                    f.SetValue(target, Read(value, f.FieldType, f.GetValue(target)));
        }

        /// <summary>The value of a field or element from its JSON; current is the field's value (null for
        /// an element), kept as the start of a struct so its absent fields stay.</summary>
        static object Read(JsonElement e, Type t, object current)
        {
            if (t == typeof(bool)) return e.GetBoolean();
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(float)) return e.GetSingle();
            if (t == typeof(double)) return e.GetDouble();
            if (t == typeof(ulong)) return e.GetUInt64();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetInt64(), t);
            if (ElementOf(t) is Type element)
            {
                object[] items = e.EnumerateArray().Select(item => Read(item, element, null)).ToArray();
                IList list = t.IsArray ? Array.CreateInstance(element, items.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Length; i++)
                    if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            object o = t.IsValueType ? current ?? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
            Overwrite(e, o);
            return o;
        }
    }
}
