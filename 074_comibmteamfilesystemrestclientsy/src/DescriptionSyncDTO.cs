/*
 * Wraps an array of DescriptionItemSyncDTO entries, which stays null rather than empty when the
 * items key is absent.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class DescriptionSyncDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "items", Order = 1)]
        public DescriptionItemSyncDTO[] Items { get; set; }
    }
}
