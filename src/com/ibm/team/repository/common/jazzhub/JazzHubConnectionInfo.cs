namespace com.ibm.team.repository.common.jazzhub
{
    /// <summary>
    /// Connection settings of a hosted project service; it signs in with user name and password.
    /// </summary>
    public class JazzHubConnectionInfo : ConnectionInformation
    {
        public JazzHubConnectionInfo()
        {
        }

        public JazzHubConnectionInfo(ConnectionInformation other)
            : base(other)
        {
        }
    }
}
