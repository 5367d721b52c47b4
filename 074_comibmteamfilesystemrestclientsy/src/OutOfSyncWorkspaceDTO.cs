/*
 * Groups out of sync components under one workspace item id and its repository id and URL. It
 * forms the middle level between OutOfSyncWorkspacesDTO and OutOfSyncComponentDTO.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class OutOfSyncWorkspaceDTO : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// Null when the components key is absent; an empty array and a null array are distinct
        /// values here.
        /// </summary>
        [DataMember(Name = "components", Order = 1)]
        public OutOfSyncComponentDTO[] Components { get; set; }

        [DataMember(Name = "repositoryId", Order = 2)]
        public string RepositoryId { get; set; }

        [DataMember(Name = "repositoryUrl", Order = 3)]
        public string RepositoryUrl { get; set; }

        [DataMember(Name = "workspaceItemId", Order = 4)]
        public string WorkspaceItemId { get; set; }
    }
}
