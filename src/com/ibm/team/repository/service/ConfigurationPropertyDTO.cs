namespace com.ibm.team.repository.service.@internal.dto
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    /// <summary>
    /// Configuration property. Can define different access policy for read, create and modify of property:
    /// 	as a result of request check
    /// 		ACCESS_POLICY_AUTHENTICATE	user have to be authenticated
    /// 		ACCESS_POLICY_LICENSED	user have to be licensed
    /// 		ACCESS_POLICY_ROLES	checks for specific roles
    /// 
    /// 	as a result of returned property	
    /// 		EDITABLE_ACCESS_POLICY_NONE	update for the specified action is not possible
    /// 									if user can modify the configuration UI have to disable relevant controls
    /// 		EDITABLE_ACCESS_POLICY_SUPER	property is editable if and only if the calling user is a superuser for the configuration instance
    /// 		EDITABLE_ACCESS_POLICY_CONFIG_USAGE	property is editable if and only if the calling user is allowed to query the configuration contract instance
    /// 		EDITABLE_ACCESS_POLICY_CONFIG_UPDATE	property is editable if and only if the calling user is allowed to change the configuration contract instance
    /// 		EDITABLE_ACCESS_POLICY_SERVICE_READ	property is editable if ant only if the calling user can call the IConfigurationService.isPropertyEditable as a registered watcher for the updates
    /// 		EDITABLE_ACCESS_POLICY_SERVICE_UPDATE	property is editable if and only if the calling user can call the IConfigurationService.canChangeProperty to determine which properties are editable
    /// 		
    /// </summary>
    [DataContractAttribute(Namespace="http://repository_DTO/dto.ecore")]
    public class ConfigurationPropertyDTO : Value
    {
        /// <summary>
        /// localized name of the property. if null the property not have to be supported
        /// </summary>
        [DataMemberAttribute(Name="displayName", Order=1)]
        public string DisplayName { get; set; }
        /// <summary>
        /// name of the property
        /// </summary>
        [DataMemberAttribute(Name="name", Order=2)]
        public string Name { get; set; }
        /// <summary>
        /// default value of the specified property
        /// </summary>
        [DataMemberAttribute(Name="defaultValue", Order=3)]
        public string DefaultValue { get; set; }
        /// <summary>
        /// current override value of the specified property
        /// </summary>
        [DataMemberAttribute(Name="overrideValue", Order=4)]
        public string OverrideValue { get; set; }
        /// <summary>
        /// localized description of the property
        /// </summary>
        [DataMemberAttribute(Name="description", Order=5)]
        public string Description { get; set; }
        /// <summary>
        /// current access policy for this property
        /// </summary>
        [DataMemberAttribute(Name="accessPolicy", Order=6)]
        public string AccessPolicy { get; set; }
        /// <summary>
        /// update policy for the property
        /// </summary>
        [DataMemberAttribute(Name="updatePolicy", Order=7)]
        public string UpdatePolicy { get; set; }
        /// <summary>
        /// type of the property. constants from IConfigurationService declaration
        /// </summary>
        [DataMemberAttribute(Name="propertyType", Order=8)]
        public string PropertyType { get; set; }
    }

}
