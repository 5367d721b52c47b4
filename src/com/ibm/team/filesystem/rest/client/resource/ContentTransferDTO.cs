/*
 * Three int members about thread counts, serialized in Order 1 to 3. The type ties the three
 * values to no relation between them, and a missing member deserializes as 0.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class ContentTransferDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="maxThreads", Order=1)]
        public int MaxThreads { get; set; }
        [DataMember(Name="maxThreadsDefault", Order=2)]
        public int MaxThreadsDefault { get; set; }
        [DataMember(Name="maxThreadsLimit", Order=3)]
        public int MaxThreadsLimit { get; set; }
    }
}
