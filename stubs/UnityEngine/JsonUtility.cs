// Stand-in for the game engine's JsonUtility: the serialized fields (public, or [SerializeField])
// of [Serializable] types, through System.Text.Json. Enums are numbers; malformed JSON throws
// ArgumentException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// A null object gives "null" here, but Unity returns an empty string.
        /// </summary>
        public static string ToJson(object obj)
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream))
                Write(writer, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        /// <summary>
        /// Unity throws ArgumentException for a MonoBehaviour or ScriptableObject type. Here such a
        /// type goes through Read and is built like any other class.
        /// </summary>
        public static T FromJson<T>(string json) => (T)Read(Parse(json), typeof(T));

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => Fill(Parse(json), objectToOverwrite);

        internal static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).First(t => t != null);

        // Public fields, or private ones marked [SerializeField], of a type the engine serializes.
        internal static bool Serialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType);

        static bool Serializable(Type t)
        {
            if (t.IsArray)
                return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
        }

        static IEnumerable<FieldInfo> FieldsOf(Type type)
        {
            var all = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                all.InsertRange(0, t.GetFields(Fields | BindingFlags.DeclaredOnly).Where(Serialized));
            return all;
        }

        static JsonElement Parse(string json)
        {
            try
            {
                return JsonDocument.Parse(json).RootElement;
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
        }

        static void Write(Utf8JsonWriter w, object value)
        {
            switch (value)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); break;
                case float f: w.WriteNumberValue(f); break;
                case double d: w.WriteNumberValue(d); break;
                // An engine object is written as its name, or as null when it is missing or
                // destroyed. Unity writes an object holding its instanceID instead.
                case Object o: w.WriteStringValue(o ? o.name : null); break;
                case IConvertible c when value.GetType().IsPrimitive: w.WriteNumberValue(c.ToInt64(null)); break;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (object item in list)
                        Write(w, item);
                    w.WriteEndArray();
                    break;
                default:
                    w.WriteStartObject();
                    foreach (FieldInfo f in FieldsOf(value.GetType()))
                    {
                        w.WritePropertyName(f.Name);
                        Write(w, f.GetValue(value));
                    }
                    w.WriteEndObject();
                    break;
            }
        }

        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return null;
            if (t == typeof(string))
                return e.GetString();
            if (t == typeof(bool))
                return e.GetBoolean();
            if (t.IsEnum)
                return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive)
                return Convert.ChangeType(e.GetDouble(), t);
            // Art is not shipped: a texture named in an asset is a blank placeholder of that name.
            if (typeof(Texture).IsAssignableFrom(t))
                return new Texture2D(1, 1) { name = e.GetString() };
            // This reads the value back as a name through Resources.Load, which matches how Write
            // stores it. Unity resolves instance IDs instead.
            if (typeof(Object).IsAssignableFrom(t))
                return Resources.Load(e.GetString());
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                var items = e.EnumerateArray().Select(x => Read(x, et)).ToArray();
                Array array = Array.CreateInstance(et, items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement x in e.EnumerateArray())
                    list.Add(Read(x, t.GetGenericArguments()[0]));
                return list;
            }
            object obj = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
            Fill(e, obj);
            return obj;
        }

        static void Fill(JsonElement e, object obj)
        {
            if (e.ValueKind != JsonValueKind.Object)
                throw new ArgumentException("JSON parse error: an object is expected");
            foreach (FieldInfo f in FieldsOf(obj.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement v))
                    f.SetValue(obj, Read(v, f.FieldType));
        }
    }
}
