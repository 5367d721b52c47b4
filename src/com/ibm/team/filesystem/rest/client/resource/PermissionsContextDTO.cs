/*
 * Pairs an accessible flag with an IAuditableHandle read context; ResourcePropertiesDTO carries
 * one as permissionsContext. The flag reads false when absent.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class PermissionsContextDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="accessible", Order=1)]
        public bool Accessible { get; set; }
        [DataMember(Name="readContext", Order=2)]
        public com.ibm.team.repository.IAuditableHandle ReadContext { get; set; }
    }
}
