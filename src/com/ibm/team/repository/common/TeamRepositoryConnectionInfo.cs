namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Connection settings of a team repository server.
    /// </summary>
    public class TeamRepositoryConnectionInfo : ConnectionInformation
    {
        public TeamRepositoryConnectionInfo()
        {
        }

        /// <summary>
        /// A copy of the other connection's settings, for example to edit them and compare.
        /// </summary>
        public TeamRepositoryConnectionInfo(ConnectionInformation other)
            : base(other)
        {
        }
    }
}
