/*
 * Describes one running service call: the service and method names, service and item ids, the
 * calling user's id and name, the thread id and name, a start time and a stack trace.
 */
namespace com.ibm.team.repository.service.@internal.dto
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="http://repository_DTO/dto.ecore")]
    public class ActiveServiceDTO : Value
    {
        [DataMemberAttribute(Name="service", Order=1)]
        public string Service { get; set; }
        [DataMemberAttribute(Name="method", Order=2)]
        public string Method { get; set; }
        /// <summary>
        /// Stored as a raw long; ActiveServiceInfoDTO.CurrentTime is documented in milliseconds
        /// since 1970, so an elapsed time comes from subtracting the two only if both use that
        /// unit.
        /// </summary>
        [DataMemberAttribute(Name="startTime", Order=3)]
        public long StartTime { get; set; }
        /// <summary>
        /// Free text that may be large; the serializer carries it as one string member.
        /// </summary>
        [DataMemberAttribute(Name="stacktrace", Order=4)]
        public string Stacktrace { get; set; }
        [DataMemberAttribute(Name="userId", Order=5)]
        public string UserId { get; set; }
        [DataMemberAttribute(Name="threadId", Order=6)]
        public long ThreadId { get; set; }
        [DataMemberAttribute(Name="serviceId", Order=7)]
        public string ServiceId { get; set; }
        [DataMemberAttribute(Name="userName", Order=8)]
        public string UserName { get; set; }
        [DataMemberAttribute(Name="itemId", Order=9)]
        public string ItemId { get; set; }
        [DataMemberAttribute(Name="threadName", Order=10)]
        public string ThreadName { get; set; }
    }

}
