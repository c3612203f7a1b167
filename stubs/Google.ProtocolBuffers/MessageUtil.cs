// Stand-in for the protobuf-csharp-port runtime (Google.ProtocolBuffers): message helpers.
using System;

namespace Google.ProtocolBuffers
{
    public static class MessageUtil
    {
        /// <summary>
        /// A new message of the type has no field set, so it is that type's default instance.
        /// </summary>
        public static IMessageLite GetDefaultMessage(Type type)
        {
            return (IMessageLite)Activator.CreateInstance(type);
        }
    }
}
