// Stand-in for JsonFx.Json: JsonReader and JsonWriter over public fields and properties (enums as names, [JsonIgnore] skipped), handing on to Newtonsoft.Json.
using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonIgnoreAttribute : Attribute { }

    public class JsonWriterSettings
    {
        public bool PrettyPrint { get; set; }
    }

    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            var settings = JsonFxContract.Settings(false);
            settings.NullValueHandling = NullValueHandling.Ignore;
            return JsonConvert.DeserializeObject<T>(value, settings);
        }
    }

    public class JsonWriter
    {
        readonly TextWriter output;
        readonly JsonWriterSettings settings;

        public JsonWriter(TextWriter output, JsonWriterSettings settings)
        {
            this.output = output;
            this.settings = settings;
        }

        public void Write(object value)
        {
            JsonSerializer.Create(JsonFxContract.Settings(settings.PrettyPrint)).Serialize(output, value);
        }

        public static string Serialize(object value)
        {
            var text = new StringWriter();
            new JsonWriter(text, new JsonWriterSettings()).Write(value);
            return text.ToString();
        }
    }

    class JsonFxContract : DefaultContractResolver
    {
        static readonly JsonFxContract instance = new JsonFxContract();

        internal static JsonSerializerSettings Settings(bool prettyPrint)
        {
            return new JsonSerializerSettings
            {
                ContractResolver = instance,
                Converters = { new StringEnumConverter() },
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                Formatting = prettyPrint ? Formatting.Indented : Formatting.None,
            };
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            if (member.IsDefined(typeof(JsonIgnoreAttribute), true))
                property.Ignored = true;
            return property;
        }
    }
}
