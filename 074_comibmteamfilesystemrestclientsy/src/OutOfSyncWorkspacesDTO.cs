/*
 * Top level wrapper holding the OutOfSyncWorkspaceDTO array; it is null rather than empty when the
 * workspaces key is absent.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class OutOfSyncWorkspacesDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "workspaces", Order = 1)]
        public OutOfSyncWorkspaceDTO[] Workspaces { get; set; }
    }
}
