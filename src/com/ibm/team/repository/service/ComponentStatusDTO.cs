/*
 * Couples a ComponentDTO with per-service ServiceStatusDTO entries.
 */
namespace com.ibm.team.repository.service.@internal.dto
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="http://repository_DTO/dto.ecore")]
    public class ComponentStatusDTO : Value
    {
        /// <summary>
        /// Nothing here aligns these entries with Component.Services by index or count.
        /// </summary>
        [DataMemberAttribute(Name="serviceStatuses", Order=1)]
        public ServiceStatusDTO[] ServiceStatuses { get; set; }
        [DataMemberAttribute(Name="component", Order=2)]
        public ComponentDTO Component { get; set; }
    }

}
