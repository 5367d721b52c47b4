/*
 * Base data contract that carries item id and state id strings.
 */
namespace com.ibm.team.repository.service.@internal.dto
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    /// <summary>
    /// Root class of all persistent model items.
    /// </summary>
    [DataContractAttribute(Namespace="http://repository_DTO/dto.ecore")]
    public class RepoItem : Value
    {
        /// <summary>
        /// ContributorDTO derives from this class, so these two members serialize before its own,
        /// and its Order values restart at 1.
        /// </summary>
        [DataMemberAttribute(Name="itemId", Order=1)]
        public string ItemId { get; set; }
        [DataMemberAttribute(Name="stateId", Order=2)]
        public string StateId { get; set; }
    }

}
