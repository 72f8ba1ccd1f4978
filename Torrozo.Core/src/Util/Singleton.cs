/*
 * One shared instance per type, created on first use.
 */
namespace Torrozo.Core.Util
{
    /// <summary>
    /// The first null check skips the lock once the instance exists; the second, inside the lock,
    /// keeps two threads that both saw null from each creating one. T needs a public parameterless
    /// constructor.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static readonly object _locker = new object();
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                            _instance = new T();
                    }
                }
                return _instance;
            }
        }
    }
}
