/*
 * Describes one event as a SimpleItem record: textual state, time, category, title, description,
 * priority and expiration fields, an author handle, a contributor handle array, a process area
 * handle and a full Item. Times are plain strings, so no date parsing or time-zone handling
 * happens here.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class ChangeEvent : SimpleItem, IChangeEventHandle
    {
        [DataMember(Name="eventState", Order=1)]    
        public string EventState { get; set; }
        [DataMember(Name="eventOwnerNS", Order=2)]    
        public string EventOwnerNS { get; set; }
        [DataMember(Name="eventTime", Order=3)]    
        public string EventTime { get; set; }
        [DataMember(Name="eventAuthor", Order=4)]
        public IContributorHandle EventAuthor { get; set; }
        [DataMember(Name="eventCategory", Order=5)]    
        public string EventCategory { get; set; }
        [DataMember(Name="eventTitle", Order=6)]    
        public string EventTitle { get; set; }
        [DataMember(Name="eventDescription", Order=7)]    
        public string EventDescription { get; set; }
        [DataMember(Name="eventPriority", Order=8)]    
        public string EventPriority { get; set; }
        [DataMember(Name="eventContributors", Order=9)]    
        public IContributorHandle[] EventContributors { get; set; }
        /// <summary>
        /// Typed as IAuditableHandle, so any auditable handle type fits, not only process areas.
        /// </summary>
        [DataMember(Name="eventProcessArea", Order=10)]
        public IAuditableHandle EventProcessArea { get; set; }
        [DataMember(Name="eventExpiration", Order=11)]    
        public string EventExpiration { get; set; }
        /// <summary>
        /// Holds a whole Item object rather than a handle, unlike the other references here.
        /// </summary>
        [DataMember(Name="item", Order=12)]
        public Item Item { get; set; }
    }
}
