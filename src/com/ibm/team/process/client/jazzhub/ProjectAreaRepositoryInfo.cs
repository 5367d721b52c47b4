/*
 * Pairs a project area's item id and name with its repository URI.
 */
using com.ibm.team.repository.common;

namespace com.ibm.team.process.client.jazzhub
{
    public class ProjectAreaRepositoryInfo
    {
        public string ItemId { get; set; }
        public string Name { get; set; }
        public string RepositoryUri { get; set; }
    }
}
