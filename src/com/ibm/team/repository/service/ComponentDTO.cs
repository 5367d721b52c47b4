/*
 * Describes a component by id and name and lists its services and extension services.
 */
namespace com.ibm.team.repository.service.@internal.dto
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="http://repository_DTO/dto.ecore")]
    public class ComponentDTO : Value
    {
        /// <summary>
        /// ServiceDTO entries here carry no configuration; ComponentConfigDTO pairs them with
        /// ServiceConfigurationDTO instances.
        /// </summary>
        [DataMemberAttribute(Name="services", Order=1)]
        public ServiceDTO[] Services { get; set; }
        [DataMemberAttribute(Name="id", Order=2)]
        public string Id { get; set; }
        [DataMemberAttribute(Name="name", Order=3)]
        public string Name { get; set; }
        /// <summary>
        /// model to be used into translation
        /// </summary>
        [DataMemberAttribute(Name="modelURI", Order=4)]
        public string ModelURI { get; set; }
        /// <summary>
        /// Kept separate from Services, so code that needs every service of a component has to read
        /// both arrays.
        /// </summary>
        [DataMemberAttribute(Name="extensionServices", Order=5)]
        public ExtensionServiceDTO[] ExtensionServices { get; set; }
    }

}
