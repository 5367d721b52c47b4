namespace com.ibm.team.repository.common
{
    /// <summary>
    /// What the server reported about itself at the last sign-in or status check. StateId and
    /// ServerRenamedMessage let the sign-in detect that the server was renamed since then.
    /// </summary>
    public class ServerInformation
    {
        public ServerInformation()
        {
            StateId = string.Empty;
        }

        /// <summary>
        /// The server version, e.g. "6.0.4".
        /// </summary>
        public string Version { get; set; }

        public string BuildId { get; set; }

        /// <summary>
        /// The URI the server publishes for its resources; links that start with it belong to
        /// this repository.
        /// </summary>
        public string PublicUri { get; set; }

        /// <summary>
        /// False when the server cannot reach its database.
        /// </summary>
        public bool IsDatabaseAvailable { get; set; }

        /// <summary>
        /// Changes when the server is renamed. Empty until the server reported one.
        /// </summary>
        public string StateId { get; set; }

        /// <summary>
        /// The server's message for its last rename.
        /// </summary>
        public string ServerRenamedMessage { get; set; }
    }
}
