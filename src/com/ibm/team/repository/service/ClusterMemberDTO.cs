/*
 * Short cluster node entry with a readable id, a URL and an integer status.
 */
namespace com.ibm.team.repository.service.@internal.dto
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    /// <summary>
    /// This contract namespace has three slashes, so incoming XML must use this exact string, which
    /// differs from the two-slash namespace on ComponentDTO.
    /// </summary>
    [DataContractAttribute(Namespace="http:///repository_DTO/dto.ecore")]
    public class ClusterMemberDTO : Value
    {
        [DataMemberAttribute(Name="humanReadableNodeId", Order=1)]
        public string HumanReadableNodeId { get; set; }
        [DataMemberAttribute(Name="url", Order=2)]
        public string Url { get; set; }
        [DataMemberAttribute(Name="nodeStatus", Order=3)]
        public int NodeStatus { get; set; }
    }

}
