// Stand-in for the SimpleJson library: a working JSON reader and writer (parsing handed to System.Text.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJson
{
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString() { return SimpleJson.SerializeObject(this); }
    }

    public class JsonArray : List<object>
    {
        public override string ToString() { return SimpleJson.SerializeObject(this); }
    }

    public static class SimpleJson
    {
        const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance;

        /// <summary>Parses JSON text into JsonObject, JsonArray, string, long, double, bool or null.</summary>
        public static object DeserializeObject(string json)
        {
            // Text that is not valid JSON makes System.Text.Json throw a JsonException here, while
            // the SimpleJson library throws a SerializationException for invalid JSON.
            using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
        }

        /// <summary>Parses JSON text and fills a new T: an object's keys go to T's public fields and settable public
        /// properties of the same name, arrays to arrays and lists, numbers and strings to the member's type.</summary>
        public static T DeserializeObject<T>(string json) { return (T)To(DeserializeObject(json), typeof(T)); }

        /// <summary>Writes a value as JSON text: dictionaries as objects, other collections as arrays, enums as numbers,
        /// any other object by its public fields and readable public properties.</summary>
        public static string SerializeObject(object json)
        {
            var buffer = new System.IO.MemoryStream();
            using (var writer = new Utf8JsonWriter(buffer, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(writer, json);
            return System.Text.Encoding.UTF8.GetString(buffer.ToArray());
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = Read(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var a = new JsonArray();
                    foreach (JsonElement item in e.EnumerateArray()) a.Add(Read(item));
                    return a;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        static void Write(Utf8JsonWriter w, object v)
        {
            if (v == null) w.WriteNullValue();
            else if (v is string || v is char) w.WriteStringValue(v.ToString());
            else if (v is bool b) w.WriteBooleanValue(b);
            else if (v is Enum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (v is double || v is float || v is decimal) w.WriteNumberValue(Convert.ToDouble(v));
            else if (v is ulong u) w.WriteNumberValue(u);
            else if (v.GetType().IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (v is IDictionary d)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry p in d) { w.WritePropertyName(Convert.ToString(p.Key, CultureInfo.InvariantCulture)); Write(w, p.Value); }
                w.WriteEndObject();
            }
            else if (v is IEnumerable list)
            {
                w.WriteStartArray();
                foreach (object item in list) Write(w, item);
                w.WriteEndArray();
            }
            else
            {
                w.WriteStartObject();
                foreach (FieldInfo f in v.GetType().GetFields(Members)) { w.WritePropertyName(f.Name); Write(w, f.GetValue(v)); }
                foreach (PropertyInfo p in v.GetType().GetProperties(Members))
                    if (p.GetGetMethod() != null && p.GetIndexParameters().Length == 0) { w.WritePropertyName(p.Name); Write(w, p.GetValue(v)); }
                w.WriteEndObject();
            }
        }

        static object To(object v, Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v)) return v;
            Type under = Nullable.GetUnderlyingType(t);
            if (under != null) return To(v, under);
            if (t.IsEnum) return v is string s ? Enum.Parse(t, s, true) : Enum.ToObject(t, Convert.ToInt64(v));
            if (t == typeof(string)) return Convert.ToString(v, CultureInfo.InvariantCulture);
            if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            if (v is JsonArray a)
            {
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(t.GetElementType(), a.Count);
                    for (int i = 0; i < a.Count; i++) array.SetValue(To(a[i], t.GetElementType()), i);
                    return array;
                }
                Type item = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
                var list = (IList)Activator.CreateInstance(t.IsInterface ? typeof(List<>).MakeGenericType(item) : t, true);
                foreach (object x in a) list.Add(To(x, item));
                return list;
            }
            if (v is JsonObject o)
            {
                if (typeof(IDictionary).IsAssignableFrom(t) || t.IsInterface)
                {
                    Type[] kv = t.IsGenericType ? t.GetGenericArguments() : new[] { typeof(string), typeof(object) };
                    var dict = (IDictionary)Activator.CreateInstance(t.IsInterface ? typeof(Dictionary<,>).MakeGenericType(kv) : t, true);
                    foreach (KeyValuePair<string, object> p in o) dict[To(p.Key, kv[0])] = To(p.Value, kv[1]);
                    return dict;
                }
                object result = Activator.CreateInstance(t, true);
                foreach (KeyValuePair<string, object> p in o)
                {
                    FieldInfo f = t.GetField(p.Key, Members);
                    if (f != null && !f.IsInitOnly && !f.IsLiteral) { f.SetValue(result, To(p.Value, f.FieldType)); continue; }
                    PropertyInfo prop = t.GetProperty(p.Key, Members);
                    if (prop != null && prop.GetSetMethod() != null) prop.SetValue(result, To(p.Value, prop.PropertyType));
                }
                return result;
            }
            throw new InvalidCastException("Cannot turn " + v.GetType().Name + " into " + t.Name);
        }
    }
}
