/*
 * Wraps the SameOccurrenceSyncDTO array, which stays null rather than empty when the occurrences
 * key is missing.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class SameOccurrencesSyncDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "occurrences", Order = 1)]
        public SameOccurrenceSyncDTO[] Occurrences { get; set; }
    }
}
