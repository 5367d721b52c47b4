/*
 * Binds a component's info to its configured services and extension services; each array entry
 * pairs a service descriptor with its ServiceConfigurationDTO.
 */
namespace com.ibm.team.repository.service.@internal.dto
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="http://repository_DTO/dto.ecore")]
    public class ComponentConfigDTO : Value
    {
        [DataMemberAttribute(Name="extensionServices", Order=1)]
        public ComponentExtensionServiceConfigDTO[] ExtensionServices { get; set; }
        [DataMemberAttribute(Name="services", Order=2)]
        public ComponentServiceConfigDTO[] Services { get; set; }
        [DataMemberAttribute(Name="componentInfo", Order=3)]
        public ComponentDTO ComponentInfo { get; set; }
    }

}
