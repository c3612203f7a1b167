namespace BRIRENEX.Common.Messaging
{
    /// <summary>
    /// A class that subscribes its handlers to the bus in Subscribe.
    /// </summary>
    public interface IMessengerConsumer
    {
        void Subscribe();
    }
}
