// Stand-in for the protobuf-csharp-port runtime (Google.ProtocolBuffers): the registry of extensions.
// The game's messages declare no extensions, so it holds none.
namespace Google.ProtocolBuffers
{
    public sealed class ExtensionRegistry
    {
    }
}
