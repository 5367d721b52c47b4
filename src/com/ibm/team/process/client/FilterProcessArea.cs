/*
 * Holds one entry of a custom team artifacts filter: the repository, the parent project area and
 * the process area itself.
 */
using System;

namespace com.ibm.team.process.client
{
    public class FilterProcessArea
    {
        public string RepositoryId { get; set; }
        public string ProjectAreaId { get; set; }
        public string ProcessAreaId { get; set; }
        /// <summary>
        /// False marks an unchecked area; these are the only entries the preferences manager
        /// persists, and it rebuilds every loaded entry with false.
        /// </summary>
        public bool State { get; set; }

        public FilterProcessArea(String repositoryId, String projectAreaId, String processAreaId, bool state){
            this.RepositoryId = repositoryId;
            this.ProjectAreaId = projectAreaId;
            this.ProcessAreaId = processAreaId;
            this.State = state;
        }
    }
}
