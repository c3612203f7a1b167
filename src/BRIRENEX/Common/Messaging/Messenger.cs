#region

using System;
using System.Collections.Generic;
using BRIRENEX.Common.Core;

#endregion

namespace BRIRENEX.Common.Messaging
{
    /// <summary>
    /// The bus. Handlers run in subscription order; a handler subscribed to a base type also
    /// receives payloads of derived types. Handlers added or removed during a publish take effect
    /// from the next publish.
    /// </summary>
    public class Messenger : IMessenger
    {
        private class Subscription
        {
            public Type PayloadType;
            public Delegate Handler;
            public Action<object> Invoke;
        }

        private readonly object _locker = new object();
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        /// <summary>
        /// The same instance as Singleton&lt;IMessenger, Messenger&gt;.Default.
        /// </summary>
        public static IMessenger Default
        {
            get { return Singleton<IMessenger, Messenger>.Default; }
        }

        public void Subscribe<T>(Action<T> handler, Func<T, bool> filter = null, bool once = false)
        {
            if (handler == null) throw new ArgumentNullException("handler");
            var subscription = new Subscription
            {
                PayloadType = typeof(T),
                Handler = handler,
                Invoke = p => handler((T)p)
            };
            lock (_locker)
            {
                _subscriptions.Add(subscription);
            }
        }

        public void Unsubscribe<T>(Action<T> handler)
        {
            lock (_locker)
            {
                _subscriptions.RemoveAll(s => s.PayloadType == typeof(T) && Equals(s.Handler, handler));
            }
        }

        public void Publish<T>(T payload, bool async = false)
        {
            if (payload == null) throw new ArgumentNullException("payload");
            var targets = new List<Subscription>();
            lock (_locker)
            {
                foreach (var s in _subscriptions)
                {
                    // A handler of a destroyed engine object (e.g. by a scene load) is no longer reached.
                    if (s.PayloadType.IsInstanceOfType(payload) && !(s.Handler.Target is UnityEngine.Object o && o == null))
                    {
                        targets.Add(s);
                    }
                }
            }
            foreach (var s in targets)
            {
                s.Invoke(payload);
            }
        }
    }
}
