// Stand-in for the protobuf-csharp-port runtime (Google.ProtocolBuffers, "Lite" API): the message and
// builder interfaces that the game's request code goes through.
namespace Google.ProtocolBuffers
{
    public interface IMessageLite
    {
        byte[] ToByteArray();

        IBuilderLite WeakCreateBuilderForType();
    }

    public interface IBuilderLite
    {
        IBuilderLite WeakMergeFrom(CodedInputStream input);

        IMessageLite WeakBuildPartial();
    }
}
