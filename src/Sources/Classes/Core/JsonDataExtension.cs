using System.Text.Encodings.Web;
using System.Text.Json;
using LitJson;

public static class JsonDataExtension
{
    static JsonData opt(JsonData json, string key)
    {
        if (json == null || !json.Contains(key))
            return null;
        return json[key];
    }

    public static int OptInt(this JsonData json, string key, int defaultValue = 0)
    {
        var value = opt(json, key);
        return value != null ? (int)value : defaultValue;
    }

    public static long OptLong(this JsonData json, string key, long defaultValue = 0)
    {
        var value = opt(json, key);
        return value != null ? (long)value : defaultValue;
    }

    public static bool OptBool(this JsonData json, string key, bool defaultValue = false)
    {
        var value = opt(json, key);
        return value != null ? (bool)value : defaultValue;
    }

    public static string OptString(this JsonData json, string key, string defaultValue = "")
    {
        var value = opt(json, key);
        return value != null ? value.ToString() : defaultValue;
    }

    public static JsonData OptArray(this JsonData json, string key, JsonData defaultValue = null)
    {
        var value = opt(json, key);
        return value != null && value.IsArray ? value : defaultValue;
    }

    public static JsonData OptObject(this JsonData json, string key, JsonData defaultValue = null)
    {
        var value = opt(json, key);
        return value != null && value.IsObject ? value : defaultValue;
    }

    public static string GetString(this JsonData json, string key)
    {
        return (string)json[key];
    }

    public static bool GetBool(this JsonData json, string key)
    {
        return (bool)json[key];
    }

    // JsonData.ToJson() is compact and writes every non-ASCII character as \uXXXX; keepUnicode leaves those characters as they are.
    public static string ToJson(this JsonData json, bool prettyPrint, bool keepUnicode = false)
    {
        var ret = json.ToJson();
        if (!prettyPrint && !keepUnicode)
            return ret;

        using (var doc = JsonDocument.Parse(ret))
        {
            var options = new JsonSerializerOptions();
            options.WriteIndented = prettyPrint;
            if (keepUnicode)
                options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            return JsonSerializer.Serialize(doc.RootElement, options);
        }
    }
}
