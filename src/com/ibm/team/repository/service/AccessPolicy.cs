namespace com.ibm.team.repository.service.@internal.dto
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    /// <summary>
    /// Access policy - currently unported.
    /// </summary> 
    [DataContractAttribute(Namespace="http://repository_DTO/dto.ecore")]
    public class AccessPolicy : Value
    {
    }

}
