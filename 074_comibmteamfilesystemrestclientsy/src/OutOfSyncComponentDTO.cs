/*
 * Names one component by item id and lists its out of sync ShareDTO entries. OutOfSyncSharesCount
 * is a separate int that nothing here ties to the array's length.
 */
using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class OutOfSyncComponentDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "componentItemId", Order = 1)]
        public string ComponentItemId { get; set; }

        /// <summary>
        /// Reads as 0 when absent, even if OutOfSyncShares is non-empty.
        /// </summary>
        [DataMember(Name = "outOfSyncSharesCount", Order = 2)]
        public int OutOfSyncSharesCount { get; set; }

        [DataMember(Name = "outOfSyncShares", Order = 3)]
        public ShareDTO[] OutOfSyncShares { get; set; }
    }
}
