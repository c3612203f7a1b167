// Stand-in for the protobuf-csharp-port runtime (Google.ProtocolBuffers.Serialization): writes a
// message as JSON, one property per set field.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Google.ProtocolBuffers.Serialization
{
    public class JsonFormatWriter
    {
        private JObject _json = new JObject();

        public static JsonFormatWriter CreateInstance()
        {
            return new JsonFormatWriter();
        }

        public void WriteMessage(IMessageLite message)
        {
            _json = ((AbstractMessageLite)message).Fields.ToJson();
        }

        public override string ToString()
        {
            return _json.ToString(Formatting.None);
        }
    }
}
