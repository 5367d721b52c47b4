namespace com.ibm.team.repository.service.@internal.dto
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    /// <summary>
    /// Contains the information about the active repository services.
    /// </summary>
    [DataContractAttribute(Namespace="http://repository_DTO/dto.ecore")]
    public class ActiveServiceInfoDTO : Value
    {
        /// <summary>
        /// Collection of complete information about the active services
        /// </summary>
        [DataMemberAttribute(Name="services", Order=1)]
        public ActiveServiceDTO[] Services { get; set; }
        /// <summary>
        /// current time at the server with the value as a number of milliseconds since Jan 1 1970
        /// </summary>
        [DataMemberAttribute(Name="currentTime", Order=2)]
        public long CurrentTime { get; set; }
    }

}
