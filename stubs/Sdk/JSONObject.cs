// Replacement for the "JSONObject" Unity asset, with the members the game calls. Parsing is
// handed on to System.Text.Json. As the game expects: an empty string gives an empty object whose
// Count is -1 until a field is added, ToString() writes compact JSON that keeps the quotes on
// strings, GetField of a missing key is null, and [int] gives an object's values in order.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    string value;

    public JSONObject() { }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.OBJECT || t == Type.ARRAY) list = new List<JSONObject>();
        if (t == Type.OBJECT) keys = new List<string>();
    }

    public JSONObject(string json)
    {
        if (string.IsNullOrWhiteSpace(json)) return;
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                Read(document.RootElement);
            }
        }
        catch (JsonException)
        {
            type = Type.NULL;
        }
    }

    JSONObject(Type t, string value) { type = t; this.value = value; }

    public static JSONObject Create(string json) { return new JSONObject(json); }

    void Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                list = new List<JSONObject>();
                keys = new List<string>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    keys.Add(p.Name);
                    JSONObject child = new JSONObject();
                    child.Read(p.Value);
                    list.Add(child);
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                list = new List<JSONObject>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    JSONObject child = new JSONObject();
                    child.Read(item);
                    list.Add(child);
                }
                break;
            case JsonValueKind.String: type = Type.STRING; value = e.GetString(); break;
            case JsonValueKind.Number: type = Type.NUMBER; value = e.GetRawText(); break;
            case JsonValueKind.True: type = Type.BOOL; value = "true"; break;
            case JsonValueKind.False: type = Type.BOOL; value = "false"; break;
        }
    }

    public int Count { get { return list == null ? -1 : list.Count; } }
    public JSONObject this[int index] { get { return list[index]; } }
    public JSONObject this[string key] { get { return GetField(key); } }

    public void Add(string str)
    {
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            list = new List<JSONObject>();
        }
        list.Add(new JSONObject(Type.STRING, str));
    }

    public void AddField(string name, bool val) { AddField(name, new JSONObject(Type.BOOL, val ? "true" : "false")); }
    public void AddField(string name, int val) { AddField(name, new JSONObject(Type.NUMBER, val.ToString(CultureInfo.InvariantCulture))); }
    public void AddField(string name, float val) { AddField(name, new JSONObject(Type.NUMBER, val.ToString("R", CultureInfo.InvariantCulture))); }
    public void AddField(string name, string val) { AddField(name, new JSONObject(Type.STRING, val)); }

    /// <summary>Adds the field, turning this into an object first if it is not one.</summary>
    public void AddField(string name, JSONObject obj)
    {
        if (type != Type.OBJECT)
        {
            type = Type.OBJECT;
            list = new List<JSONObject>();
            keys = new List<string>();
        }
        keys.Add(name);
        list.Add(obj);
    }

    public void SetField(string name, bool val) { SetField(name, new JSONObject(Type.BOOL, val ? "true" : "false")); }
    public void SetField(string name, int val) { SetField(name, new JSONObject(Type.NUMBER, val.ToString(CultureInfo.InvariantCulture))); }
    public void SetField(string name, float val) { SetField(name, new JSONObject(Type.NUMBER, val.ToString("R", CultureInfo.InvariantCulture))); }

    void SetField(string name, JSONObject obj)
    {
        if (HasField(name)) list[keys.IndexOf(name)] = obj;
        else AddField(name, obj);
    }

    public JSONObject GetField(string name) { return HasField(name) ? list[keys.IndexOf(name)] : null; }
    public bool HasField(string name) { return type == Type.OBJECT && keys.Contains(name); }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: WriteString(sb, value); break;
            case Type.NUMBER:
            case Type.BOOL: sb.Append(value); break;
            case Type.NULL: sb.Append("null"); break;
            default:
                sb.Append(type == Type.OBJECT ? '{' : '[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    if (type == Type.OBJECT)
                    {
                        WriteString(sb, keys[i]);
                        sb.Append(':');
                    }
                    list[i].Write(sb);
                }
                sb.Append(type == Type.OBJECT ? '}' : ']');
                break;
        }
    }

    static void WriteString(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }
}
