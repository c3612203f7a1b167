// Stand-in for the protobuf-csharp-port runtime (Google.ProtocolBuffers): the input stream of a
// message's bytes. The wire format itself is read by Google.Protobuf's CodedInputStream.
using System.IO;

namespace Google.ProtocolBuffers
{
    public sealed class CodedInputStream
    {
        internal readonly Google.Protobuf.CodedInputStream Input;
        private uint _lastTag;

        private CodedInputStream(byte[] buffer)
        {
            Input = new Google.Protobuf.CodedInputStream(buffer);
        }

        public static CodedInputStream CreateInstance(byte[] buffer)
        {
            return new CodedInputStream(buffer);
        }

        /// <summary>
        /// Returns 0 at the end of the input.
        /// </summary>
        internal uint ReadTag()
        {
            _lastTag = Input.ReadTag();
            return _lastTag;
        }

        public void CheckLastTagWas(int value)
        {
            if (_lastTag != (uint)value)
                throw new InvalidDataException("Protocol message end-group tag did not match expected tag.");
        }
    }
}
