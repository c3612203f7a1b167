namespace BRIRENEX.Common.Core
{
    /// <summary>
    /// One shared TImplementation per pair of type arguments, reached through its interface.
    /// Created on first use.
    /// </summary>
    public class Singleton<TInterface, TImplementation>
        where TImplementation : TInterface, new()
    {
        private static readonly object Locker = new object();
        private static TInterface _default;

        public static TInterface Default
        {
            get
            {
                lock (Locker)
                {
                    if (_default == null)
                    {
                        _default = new TImplementation();
                    }
                    return _default;
                }
            }
        }
    }
}
