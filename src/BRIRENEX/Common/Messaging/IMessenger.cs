using System;

namespace BRIRENEX.Common.Messaging
{
    /// <summary>
    /// Message bus: a payload published under its type reaches every handler subscribed to it.
    /// </summary>
    public interface IMessenger
    {
        /// <param name="filter">When given, only payloads it accepts reach the handler.</param>
        /// <param name="once">When true, the handler is removed after its first delivery.</param>
        void Subscribe<T>(Action<T> handler, Func<T, bool> filter = null, bool once = false);

        void Unsubscribe<T>(Action<T> handler);

        /// <param name="async">When true, the handlers run on a worker thread instead of the caller's.</param>
        void Publish<T>(T payload, bool async = false);
    }
}
