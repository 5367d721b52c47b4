/*
 * Marks where one item occurs, keyed by an int Id. It uses four independent bools: incoming,
 * outgoing, suspended and unresolved.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class SameOccurrenceSyncDTO : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// Nothing here restricts how many of these flags may be true at once, and an absent key
        /// reads as false.
        /// </summary>
        [DataMember(Name = "id", Order = 1)]
        public int Id { get; set; }

        [DataMember(Name = "incoming", Order = 2)]
        public bool Incoming { get; set; }

        [DataMember(Name = "outgoing", Order = 3)]
        public bool Outgoing { get; set; }

        [DataMember(Name = "suspended", Order = 4)]
        public bool Suspended { get; set; }

        [DataMember(Name = "unresolved", Order = 5)]
        public bool Unresolved { get; set; }
    }
}
