// Stand-in for the asset-store JSONObject library: a JSON tree that parses (via System.Text.Json) and prints compact JSON.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }
    Type type = Type.NULL;
    List<JSONObject> list;
    public List<string> keys;
    public string str;
    public bool b;
    double num;
    public float n { get { return (float)num; } }
    public float f { get { return (float)num; } }
    public int IntNum { get { return (int)num; } }
    public bool IsNull { get { return type == Type.NULL; } }
    public int Count { get { return list == null ? -1 : list.Count; } }

    public JSONObject() { }
    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT) list = new List<JSONObject>();
        if (t == Type.OBJECT) keys = new List<string>();
    }
    public JSONObject(bool v) { type = Type.BOOL; b = v; }
    // The library reads `new JSONObject(someJSONObject)` through its JSONObject-to-bool conversion: a BOOL, true when not null.
    public JSONObject(JSONObject o) : this(o != null) { }
    // Text that is empty or not JSON gives a NULL object, as the library does not throw.
    public JSONObject(string text, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        // The maxDepth, storeExcessLevels and strict arguments are ignored here, so the whole text
        // is always parsed. In the library, maxDepth stops parsing below that many levels, and
        // storeExcessLevels keeps the unparsed rest as raw text.
        if (string.IsNullOrWhiteSpace(text)) return;
        try
        {
            using (var doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                Load(doc.RootElement);
        }
        catch (JsonException) { type = Type.NULL; list = null; keys = null; }
    }
    static JSONObject Str(string s) { return new JSONObject { type = Type.STRING, str = s }; }
    // A float keeps its short decimal form (0.1f prints as 0.1).
    static JSONObject Num(double v) { return new JSONObject { type = Type.NUMBER, num = v }; }
    static JSONObject Num(float v) { return Num(double.Parse(v.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); }

    void Load(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>();
                foreach (var p in e.EnumerateObject()) { var c = new JSONObject(); c.Load(p.Value); keys.Add(p.Name); list.Add(c); }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY; list = new List<JSONObject>();
                foreach (var v in e.EnumerateArray()) { var c = new JSONObject(); c.Load(v); list.Add(c); }
                break;
            case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
            case JsonValueKind.Number: type = Type.NUMBER; num = e.GetDouble(); break;
            case JsonValueKind.True: case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
            default: type = Type.NULL; break;
        }
    }

    // Lookups give null when the key or index is absent.
    public JSONObject this[int index]
    {
        get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
    }
    public JSONObject this[string name]
    {
        get { int k = keys == null ? -1 : keys.IndexOf(name); return k < 0 ? null : list[k]; }
    }
    public bool HasField(string name) { return keys != null && keys.Contains(name); }

    // AddField turns a non-object into an object (an array's items keep their indices as keys); null values are skipped.
    public void AddField(string name, JSONObject obj)
    {
        if (obj == null) return;
        if (type != Type.OBJECT)
        {
            keys = new List<string>();
            if (type == Type.ARRAY) for (int k = 0; k < list.Count; k++) keys.Add(k.ToString());
            else list = new List<JSONObject>();
            type = Type.OBJECT;
        }
        keys.Add(name); list.Add(obj);
    }
    public void AddField(string name, string v) { AddField(name, Str(v)); }
    public void AddField(string name, int v) { AddField(name, Num(v)); }
    public void AddField(string name, bool v) { AddField(name, new JSONObject(v)); }
    // SetField replaces the value in place, or adds the field.
    public void SetField(string name, int v)
    {
        int k = keys == null ? -1 : keys.IndexOf(name);
        if (k < 0) AddField(name, v); else list[k] = Num(v);
    }

    // Add turns a non-array into an array.
    public void Add(JSONObject obj)
    {
        if (obj == null) return;
        if (type != Type.ARRAY) { type = Type.ARRAY; keys = null; if (list == null) list = new List<JSONObject>(); }
        list.Add(obj);
    }
    public void Add(string v) { Add(Str(v)); }
    public void Add(int v) { Add(Num(v)); }
    public void Add(float v) { Add(Num(v)); }
    public void Add(bool v) { Add(new JSONObject(v)); }
    public void Clear() { type = Type.NULL; list = null; keys = null; str = null; num = 0; b = false; }

    JSONObject Path(string[] path)
    {
        JSONObject o = this;
        foreach (var k in path) if ((o = o[k]) == null) return null;
        return o;
    }
    // Missing fields give 0, "" and false (or the given default).
    public int GetIntValue(params string[] path) { var o = Path(path); return o == null ? 0 : o.IntNum; }
    public string GetStrValue(params string[] path) { var o = Path(path); return o == null || o.str == null ? "" : o.str; }
    public bool GetBoolValue(params string[] path) { return GetBoolValue(false, path); }
    public bool GetBoolValue(bool defaultValue, params string[] path)
    {
        var o = Path(path);
        return o == null || o.type == Type.NULL ? defaultValue : o.type == Type.NUMBER ? o.num != 0 : o.b;
    }

    public override string ToString()
    {
        var ms = new MemoryStream();
        using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) Write(w);
        return Encoding.UTF8.GetString(ms.ToArray());
    }
    void Write(Utf8JsonWriter w)
    {
        switch (type)
        {
            case Type.OBJECT:
                w.WriteStartObject();
                for (int k = 0; k < list.Count; k++) { w.WritePropertyName(keys[k]); list[k].Write(w); }
                w.WriteEndObject(); break;
            case Type.ARRAY:
                w.WriteStartArray();
                foreach (var c in list) c.Write(w);
                w.WriteEndArray(); break;
            case Type.STRING: if (str == null) w.WriteNullValue(); else w.WriteStringValue(str); break;
            case Type.NUMBER: if (num == (long)num) w.WriteNumberValue((long)num); else w.WriteNumberValue(num); break;
            case Type.BOOL: w.WriteBooleanValue(b); break;
            default: w.WriteNullValue(); break;
        }
    }
}
