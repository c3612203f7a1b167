using BRIRENEX.Common.Messaging;

namespace BRIRENEX.Common.Core
{
    /// <summary>
    /// The game's shared services. Messenger is the one bus that Messenger.Default also names.
    /// </summary>
    public static class Game
    {
        public static IMessenger Messenger
        {
            get { return Singleton<IMessenger, Messaging.Messenger>.Default; }
        }
    }
}
