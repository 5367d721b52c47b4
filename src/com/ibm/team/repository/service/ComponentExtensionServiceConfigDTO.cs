/*
 * Pairs one ExtensionServiceDTO with one ServiceConfigurationDTO;
 * ComponentConfigDTO.ExtensionServices holds arrays of these pairs.
 */
namespace com.ibm.team.repository.service.@internal.dto
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    /// <summary>
    /// bound of extension service and its configuration instance
    /// </summary>
    [DataContractAttribute(Namespace="http://repository_DTO/dto.ecore")]
    public class ComponentExtensionServiceConfigDTO : Value
    {
        [DataMemberAttribute(Name="service", Order=1)]
        public ExtensionServiceDTO Service { get; set; }
        /// <summary>
        /// Null when the config element is absent, leaving the extension service without a bound
        /// configuration.
        /// </summary>
        [DataMemberAttribute(Name="config", Order=2)]
        public ServiceConfigurationDTO Config { get; set; }
    }

}
