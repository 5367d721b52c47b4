/*
 * Response wrapper holding an array of BaselineSetDTO from the core namespace; the array is null
 * when the key is missing.
 */
using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class GetBaselineSetsDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "baselineSets", Order = 1)]
        public BaselineSetDTO[] BaselineSets { get; set; }
    }
}
