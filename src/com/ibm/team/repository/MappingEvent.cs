/*
 * Serializable item that pairs an event id with an array of URLChangeEvent records and an
 * AppRenameStatus; it shares IMappingEventHandle with MappingEventHandle.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class MappingEvent : SimpleItem, IMappingEventHandle
    {
        [DataMemberAttribute(Name="eventId", Order=1)]
        public string EventId { get; set; }
        [DataMemberAttribute(Name="uRLChanges", Order=2)]
        public URLChangeEvent[] URLChanges { get; set; }
        [DataMemberAttribute(Name="appRenameStatus", Order=3)]
        public AppRenameStatus AppRenameStatus { get; set; }
    }

}
