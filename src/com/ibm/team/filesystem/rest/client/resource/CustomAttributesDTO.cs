/*
 * Ties a full path and item id to an array of Property entries; the array is null when
 * customAttributes is absent, so check it before iterating.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class CustomAttributesDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="fullPath", Order=1)]
        public string FullPath { get; set; }
        [DataMember(Name="itemId", Order=2)]
        public string ItemId { get; set; }
        [DataMember(Name="customAttributes", Order=3)]
        public com.ibm.team.scm.Property[] CustomAttributes { get; set; }
    }
}
