// Stand-in for LitJson: JsonMapper (JSON text to JsonData) and JsonException; parsing hands on to Newtonsoft.Json.
using System;
using System.IO;

namespace LitJson
{
    public class JsonException : Exception
    {
        public JsonException(string message) : base(message) { }
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            using (var reader = new Newtonsoft.Json.JsonTextReader(new StringReader(json)) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None })
            {
                if (!reader.Read()) throw new JsonException("No JSON text to read");
                return JsonData.Read(reader);
            }
        }
    }
}
