using com.ibm.team.process.ui.authentication;

namespace com.ibm.team.repository.explorer.repositoryconnections
{
    /// <summary>
    /// Logs in, once per process, the stored repository connections that are marked for
    /// automatic login, when the shell folder first starts the client.
    /// </summary>
    public sealed class RepositoryAutoLoginHandler
    {
        private static readonly object LockObj = new object();
        private static RepositoryAutoLoginHandler _defaultInstance;

        public static RepositoryAutoLoginHandler DefaultInstance
        {
            get
            {
                lock (LockObj)
                {
                    if (_defaultInstance == null)
                    {
                        _defaultInstance = new RepositoryAutoLoginHandler();
                    }
                    return _defaultInstance;
                }
            }
        }

        private RepositoryAutoLoginHandler()
        {
            RepositoryConnectionUtils.AutologinAll();
        }
    }
}
