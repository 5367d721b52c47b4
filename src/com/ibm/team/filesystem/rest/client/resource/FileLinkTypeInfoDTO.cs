/*
 * Describes one link type by id, label and icon: three strings serialized in that order under
 * linkTypeId, linkTypeLabel and linkTypeIcon, any of which is null if absent.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class FileLinkTypeInfoDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="linkTypeId", Order=1)]
        public string LinkTypeId { get; set; }
        [DataMember(Name="linkTypeLabel", Order=2)]
        public string LinkTypeLabel { get; set; }
        [DataMember(Name="linkTypeIcon", Order=3)]
        public string LinkTypeIcon { get; set; }
    }
}
