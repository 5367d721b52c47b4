/*
 * Names one property and a reason string; PropertyFailureDTO holds an array of these under
 * invalidProperties alongside a file name and share.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class InvalidPropertyDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="propertyName", Order=1)]
        public string PropertyName { get; set; }
        [DataMember(Name="reason", Order=2)]
        public string Reason { get; set; }
    }
}
