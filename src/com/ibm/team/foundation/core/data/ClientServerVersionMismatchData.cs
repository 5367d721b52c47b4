/*
 * Advise item for a client/server version mismatch. The repository URL is fixed at construction;
 * the two version strings and the download URL can be set afterwards.
 */
namespace com.ibm.team.foundation.core.data
{
    public class ClientServerVersionMismatchData : AdviseData
    {
        private readonly string repoURL;

        public string ClientVersion { get; set;}

        public string ServerVersion { get; set;}

        public string DownloadURL { get; set;}

        public ClientServerVersionMismatchData(string repoURL)
        {
            this.repoURL = repoURL;
        }

        public override string RepositoryURL
        {
            get {
                return repoURL;
            }
        }
    }
}
