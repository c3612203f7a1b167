/*
 * Gives each type T one lazily created instance, built with its parameterless constructor on first
 * access. The double check inside the lock lets concurrent first calls create only one, and
 * volatile keeps threads from reading a stale field.
 */
namespace Assets.Scripts.Infra
{
    public abstract class GenericSingleton<T> where T : class, new()
    {
        private static volatile T _instance;
        private static readonly object _locker = new object();

        protected GenericSingleton()
        {
        }

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new T();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
