namespace com.ibm.team.repository.service.@internal.dto
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    /// <summary>
    /// Literal translation of the RepositoryMemberInfo IDL structure.
    /// </summary>
    [DataContractAttribute(Namespace="http:///repository_DTO/dto.ecore")]
    public class ClusterMemberInfoDTO : Value
    {
        /// <summary>
        /// name of the host computer
        /// </summary>
        [DataMemberAttribute(Name="hostName", Order=1)]
        public string HostName { get; set; }
        /// <summary>
        /// IP address of the host computer
        /// </summary>
        [DataMemberAttribute(Name="ip", Order=2)]
        public string Ip { get; set; }
        /// <summary>
        /// flag if the node is online
        /// </summary>
        [DataMemberAttribute(Name="onlineState", Order=3)]
        public bool OnlineState { get; set; }
        /// <summary>
        /// number of active services currently running on the instance
        /// </summary>
        [DataMemberAttribute(Name="activeServicesCount", Order=4)]
        public int ActiveServicesCount { get; set; }
        /// <summary>
        /// number of milliseconds the node is up
        /// </summary>
        [DataMemberAttribute(Name="nodeUptime", Order=5)]
        public long NodeUptime { get; set; }
        /// <summary>
        /// memory usage, value in the 0 - 100 range (represents percentage)
        /// </summary>
        [DataMemberAttribute(Name="memoryUsage", Order=6)]
        public int MemoryUsage { get; set; }
        /// <summary>
        /// human readable node description. Can be null (JOPS 42 does not support this piece of information)
        /// </summary>
        [DataMemberAttribute(Name="humanReadableNodeId", Order=7)]
        public string HumanReadableNodeId { get; set; }
        /// <summary>
        /// current node free memory in bytes
        /// </summary>
        [DataMemberAttribute(Name="freeMemory", Order=8)]
        public long FreeMemory { get; set; }
        /// <summary>
        /// current node maximum memory in bytes
        /// </summary>
        [DataMemberAttribute(Name="maxMemory", Order=9)]
        public long MaxMemory { get; set; }
        /// <summary>
        /// current node total memory in bytes
        /// </summary>
        [DataMemberAttribute(Name="totalMemory", Order=10)]
        public long TotalMemory { get; set; }
    }

}
