/*
 * Extension methods that write objects as JSON text with JsonFx and read them back, plus bridges
 * to LitJson's JsonData that round-trip through a JSON string. Reads swallow every exception: a
 * failed single read gives default(T) and a failed list read gives an empty list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using LitJson;

public static class Serialize
{
    public static string serializeToJson(this object obj)
    {
        var ret = JsonWriter.Serialize(obj);
        return ret;
    }

    public static void serializeToJsonFile(this object obj, string filepath, bool prettyPrint)
    {
        using (var writer = new StreamWriter(filepath))
        {
            var settings = new JsonWriterSettings();
            settings.PrettyPrint = prettyPrint;
            var jsonWriter = new JsonWriter(writer, settings);
            jsonWriter.Write(obj);
        }
    }

    /// <summary>
    /// Bad input gives null for reference types, so callers cannot tell malformed JSON from a
    /// literal null.
    /// </summary>
    public static T deserializeFromJson<T>(this string json)
    {
        try
        {
            return JsonReader.Deserialize<T>(json);
        }
        catch (Exception)
        {
        }
        return default(T);
    }
    
    public static List<T> deserializeListFromJson<T>(this string json)
    {
        try
        {
            var ret = JsonReader.Deserialize<T[]>(json);
            return ret.ToList();
        }
        catch (Exception)
        {
        }
        return new List<T>();
    }


    /// <summary>
    /// Serializes with JsonFx and then parses the text with LitJson, so the structure follows
    /// JsonFx's writer.
    /// </summary>
    public static JsonData toJson(this object obj)
    {
        var jsonString = serializeToJson(obj);
        return JsonMapper.ToObject(jsonString);
    }

    public static T deserializeFromJson<T>(this JsonData json)
    {
        return deserializeFromJson<T>(json.ToJson(false, true));
    }

    public static List<T> deserializeListFromJson<T>(this JsonData json)
    {
        return deserializeListFromJson<T>(json.ToJson(false, true));
    }
}
