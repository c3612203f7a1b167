using System;

namespace BRIRENEX.Common.Messaging
{
    /// <summary>
    /// Message bus: a payload published under its type reaches every handler subscribed to it.
    /// </summary>
    public interface IMessenger
    {
        /// <param name="filter">Every caller passes null: every payload of the type reaches the handler.</param>
        /// <param name="once">Every caller passes false: the handler stays until it unsubscribes.</param>
        void Subscribe<T>(Action<T> handler, Func<T, bool> filter = null, bool once = false);

        void Unsubscribe<T>(Action<T> handler);

        /// <param name="async">Every caller passes false: the handlers run on the caller's thread.</param>
        void Publish<T>(T payload, bool async = false);
    }
}
