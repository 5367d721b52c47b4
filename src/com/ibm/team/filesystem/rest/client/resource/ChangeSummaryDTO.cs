/*
 * Carries five string members describing one change: before and after state ids, a last merge
 * state and two path hints. Serialization follows the DataMember names and Order values, and an
 * absent member deserializes as null.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class ChangeSummaryDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="beforeStateId", Order=1)]
        public string BeforeStateId { get; set; }
        [DataMember(Name="afterStateId", Order=2)]
        public string AfterStateId { get; set; }
        [DataMember(Name="lastMergeState", Order=3)]
        public string LastMergeState { get; set; }
        [DataMember(Name="pathHint", Order=4)]
        public string PathHint { get; set; }
        [DataMember(Name="newPathHint", Order=5)]
        public string NewPathHint { get; set; }
    }
}
