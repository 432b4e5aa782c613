// Stand-in for UnityEngine.JsonUtility.FromJson: fills public (or [SerializeField]) fields, unknown keys ignored.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        /// <summary>
        /// Unity throws when the requested type is a primitive or an array at the top level; here
        /// any type is read, and nested objects are filled without Unity's check that their type is
        /// [Serializable].
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            return Read(doc.RootElement, type);
        }

        static object Read(JsonElement e, Type t)
        {
            JsonValueKind kind = e.ValueKind;
            if (kind == JsonValueKind.Null)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(string))
            {
                return kind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            }
            if (t == typeof(bool))
            {
                return kind == JsonValueKind.True || kind == JsonValueKind.Number && e.GetDouble() != 0;
            }
            if (t.IsEnum)
            {
                return Enum.ToObject(t, e.GetInt64());
            }
            if (t.IsPrimitive)
            {
                object n = kind == JsonValueKind.String ? e.GetString() : e.GetDouble();
                return Convert.ChangeType(n, t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                if (kind == JsonValueKind.Array)
                {
                    foreach (JsonElement x in e.EnumerateArray())
                    {
                        list.Add(Read(x, item));
                    }
                }
                if (!t.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(item, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (kind != JsonValueKind.Object)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            object o = Activator.CreateInstance(t, true);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo f = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A field marked [NonSerialized] is still filled here, unlike Unity, which skips
                // it.
                if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                {
                    f.SetValue(o, Read(p.Value, f.FieldType));
                }
            }
            return o;
        }
    }
}
