/*
 * Records one BaselineDTO with a deliveredByItemId string and a deliveryDate held as a long,
 * whereas BaselineSyncDTO keeps its creationDate as a string.
 */
namespace com.ibm.team.filesystem.rest.client.sync
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
    public class BaselineHistoryEntryDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="baseline", Order=1)]
        public com.ibm.team.filesystem.rest.client.core.BaselineDTO Baseline { get; set; }
        [DataMember(Name="deliveredByItemId", Order=2)]
        public string DeliveredByItemId { get; set; }
        [DataMember(Name="deliveryDate", Order=3)]
        public long DeliveryDate { get; set; }
    }
}
