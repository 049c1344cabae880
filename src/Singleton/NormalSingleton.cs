namespace Singleton
{
    /// <summary>
    /// Holds the one instance of T that the whole program shares, created on first use.
    /// </summary>
    public static class NormalSingleton<T> where T : class, new()
    {
        /// <summary>
        /// 单例类实例
        /// </summary>
        private static T instance;

        /// <summary>
        /// 线程锁
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        /// The shared instance; double-checked locking as in BackupCommon.Instance.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new T();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
