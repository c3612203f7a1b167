// Stand-in for the protobuf-csharp-port runtime (Google.ProtocolBuffers.Serialization): reads the
// JSON that JsonFormatWriter writes into a builder.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Google.ProtocolBuffers.Serialization
{
    public class JsonFormatReader
    {
        private readonly string _json;

        private JsonFormatReader(string json)
        {
            _json = json;
        }

        public static JsonFormatReader CreateInstance(string json)
        {
            return new JsonFormatReader(json);
        }

        /// <summary>
        /// Fields in the JSON are set on the builder; the others keep their values. Strings stay as
        /// written, dates included.
        /// </summary>
        public void Merge(IBuilderLite builder)
        {
            var reader = new JsonTextReader(new StringReader(_json)) { DateParseHandling = DateParseHandling.None };
            ((AbstractBuilderLite)builder).Fields.MergeJson(JObject.Load(reader));
        }
    }
}
