/*
 * Result of an in-sync check: a cancelled flag, the out of sync ShareDTO entries and a
 * SandboxUpdateDilemmaDTO from the dilemma namespace.
 */
using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.dilemma;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class VerifyInSyncResultDTO : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// Nothing here clears OutOfSyncShares when Cancelled is true.
        /// </summary>
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }

        [DataMember(Name = "outOfSyncShares", Order = 2)]
        public ShareDTO[] OutOfSyncShares { get; set; }

        /// <summary>
        /// A single nested object rather than an array, and null when the key is missing.
        /// </summary>
        [DataMember(Name = "sandboxUpdateDilemma", Order = 3)]
        public SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
    }
}
