// Stand-in for LitJson: JsonData, a JSON value (object, array, string, int, long, double, bool) that the game reads, builds and writes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public interface IJsonWrapper { }

    public class JsonData : IJsonWrapper
    {
        JsonType type;
        object value;   // string, int, long, double, bool, List<JsonData> or OrderedDictionary<string, JsonData>

        public JsonData() { }

        public JsonData(JsonType type)
        {
            this.type = type;
            if (type == JsonType.Object) value = new OrderedDictionary<string, JsonData>();
            else if (type == JsonType.Array) value = new List<JsonData>();
        }

        JsonData(JsonType type, object value) { this.type = type; this.value = value; }

        public bool IsArray { get { return type == JsonType.Array; } }
        public bool IsObject { get { return type == JsonType.Object; } }

        OrderedDictionary<string, JsonData> Members
        {
            get
            {
                if (type == JsonType.None) { type = JsonType.Object; value = new OrderedDictionary<string, JsonData>(); }
                if (type != JsonType.Object) throw new InvalidOperationException("JsonData is not an object");
                return (OrderedDictionary<string, JsonData>)value;
            }
        }

        List<JsonData> Items
        {
            get
            {
                if (type == JsonType.None) { type = JsonType.Array; value = new List<JsonData>(); }
                if (type != JsonType.Array) throw new InvalidOperationException("JsonData is not an array");
                return (List<JsonData>)value;
            }
        }

        public JsonData this[string key]
        {
            get { return Members[key]; }
            set { Members[key] = value; }
        }

        public JsonData this[int index]
        {
            get { return Items[index]; }
            set { Items[index] = value; }
        }

        public int Count
        {
            get { return type == JsonType.Object ? Members.Count : type == JsonType.Array ? Items.Count : 0; }
        }

        public int Add(JsonData item)
        {
            Items.Add(item);
            return Items.Count - 1;
        }

        public bool Contains(string key)
        {
            return type == JsonType.Object && Members.ContainsKey(key);
        }

        public static implicit operator JsonData(string v) { return new JsonData(JsonType.String, v); }
        public static implicit operator JsonData(int v) { return new JsonData(JsonType.Int, v); }
        public static implicit operator JsonData(long v) { return new JsonData(JsonType.Long, v); }
        public static implicit operator JsonData(double v) { return new JsonData(JsonType.Double, v); }
        public static implicit operator JsonData(bool v) { return new JsonData(JsonType.Boolean, v); }

        public static explicit operator string(JsonData d) { return d == null ? null : d.ToString(); }
        public static explicit operator int(JsonData d) { return Convert.ToInt32(d.Scalar, CultureInfo.InvariantCulture); }
        public static explicit operator long(JsonData d) { return Convert.ToInt64(d.Scalar, CultureInfo.InvariantCulture); }
        public static explicit operator float(JsonData d) { return Convert.ToSingle(d.Scalar, CultureInfo.InvariantCulture); }
        public static explicit operator double(JsonData d) { return Convert.ToDouble(d.Scalar, CultureInfo.InvariantCulture); }
        public static explicit operator bool(JsonData d) { return Convert.ToBoolean(d.Scalar, CultureInfo.InvariantCulture); }

        object Scalar
        {
            get
            {
                if (type == JsonType.None || type == JsonType.Object || type == JsonType.Array)
                    throw new InvalidCastException("JsonData holds no " + (type == JsonType.None ? "value" : type.ToString()) + " value to convert");
                return value;
            }
        }

        // Compact, with every non-ASCII character written as \uXXXX.
        public string ToJson()
        {
            var text = new StringWriter();
            using (var writer = new Newtonsoft.Json.JsonTextWriter(text) { StringEscapeHandling = Newtonsoft.Json.StringEscapeHandling.EscapeNonAscii })
                Write(writer);
            return text.ToString();
        }

        void Write(Newtonsoft.Json.JsonWriter w)
        {
            switch (type)
            {
                case JsonType.Array:
                    w.WriteStartArray();
                    foreach (var item in Items)
                        if (item == null) w.WriteNull(); else item.Write(w);
                    w.WriteEndArray();
                    break;
                case JsonType.None:
                case JsonType.Object:
                    w.WriteStartObject();
                    if (type == JsonType.Object)
                        foreach (var pair in Members)
                        {
                            w.WritePropertyName(pair.Key);
                            if (pair.Value == null) w.WriteNull(); else pair.Value.Write(w);
                        }
                    w.WriteEndObject();
                    break;
                default:
                    w.WriteValue(value);
                    break;
            }
        }

        internal static JsonData Read(Newtonsoft.Json.JsonReader r)
        {
            switch (r.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartObject:
                    var obj = new JsonData(JsonType.Object);
                    while (r.Read() && r.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                    {
                        string key = (string)r.Value;
                        r.Read();
                        obj.Members[key] = Read(r);
                    }
                    return obj;
                case Newtonsoft.Json.JsonToken.StartArray:
                    var arr = new JsonData(JsonType.Array);
                    while (r.Read() && r.TokenType != Newtonsoft.Json.JsonToken.EndArray)
                        arr.Items.Add(Read(r));
                    return arr;
                case Newtonsoft.Json.JsonToken.Integer:
                    long l = Convert.ToInt64(r.Value, CultureInfo.InvariantCulture);
                    return l >= int.MinValue && l <= int.MaxValue ? (JsonData)(int)l : l;
                case Newtonsoft.Json.JsonToken.Float: return Convert.ToDouble(r.Value, CultureInfo.InvariantCulture);
                case Newtonsoft.Json.JsonToken.String: return (string)r.Value;
                case Newtonsoft.Json.JsonToken.Boolean: return (bool)r.Value;
                case Newtonsoft.Json.JsonToken.Null: return null;
                default: throw new JsonException("Unexpected JSON token " + r.TokenType);
            }
        }

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.None:
                case JsonType.Object:
                case JsonType.Array: return ToJson();
                case JsonType.Double: return ((double)value).ToString("R", CultureInfo.InvariantCulture);
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
