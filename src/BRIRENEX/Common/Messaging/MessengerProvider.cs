namespace BRIRENEX.Common.Messaging
{
    /// <summary>
    /// Another name for the one bus, Messenger.Default.
    /// </summary>
    public static class MessengerProvider
    {
        public static IMessenger Default
        {
            get { return Messenger.Default; }
        }
    }
}
