/*
 * Groups baseline history entries found in a workspace with baselines found in the repository,
 * plus a long total. Nothing here keeps TotalEntries equal to either array's length, so it may
 * count entries not included in this response.
 */
using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class GetBaselinesDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "baselineHistoryEntriesInWorkspace", Order = 1)]
        public BaselineHistoryEntryDTO[] BaselineHistoryEntriesInWorkspace { get; set; }

        [DataMember(Name = "baselinesInRepository", Order = 2)]
        public BaselineDTO[] BaselinesInRepository { get; set; }

        [DataMember(Name = "totalEntries", Order = 3)]
        public long TotalEntries { get; set; }
    }
}
