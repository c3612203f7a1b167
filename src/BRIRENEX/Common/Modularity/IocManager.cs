/*
 * Maps each service type to a single instance. Every access takes a lock on the dictionary, so
 * calls may come from any thread.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace BRIRENEX.Common.Modularity
{
    /// <summary>
    /// Holds one registered instance per service type. Resolve gives null for a type nobody
    /// registered.
    /// </summary>
    public class IocManager
    {
        private static readonly IocManager DefaultManager = new IocManager();

        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public static IocManager Default
        {
            get { return DefaultManager; }
        }

        public void Register<T>(T instance) where T : class
        {
            lock (_instances)
            {
                // Keyed by the type argument, not by the object's runtime type. Register<IFoo>(x)
                // is found only by Resolve<IFoo>(), and a second Register<IFoo> replaces the
                // first.
                _instances[typeof(T)] = instance;
            }
        }

        public T Resolve<T>() where T : class
        {
            lock (_instances)
            {
                object instance;
                return _instances.TryGetValue(typeof(T), out instance) ? (T)instance : null;
            }
        }
    }
}
