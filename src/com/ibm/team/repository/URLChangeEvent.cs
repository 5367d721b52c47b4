namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Represents a change in URL mapping within the system.
    ///  They have a oldURLPattern and a new URL pattern.  Derived indicate whether the mapping was
    ///  derived from the mappings in the IMappingEvent.  Non-derived events are explicit mappings.
    /// </summary>
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class URLChangeEvent : Helper
    {
        /// <summary>
        /// The members are written in the order oldURL, newURL, derived.
        /// </summary>
        [DataMemberAttribute(Name="oldURL", Order=1)]
        public string OldURL { get; set; }
        [DataMemberAttribute(Name="newURL", Order=2)]
        public string NewURL { get; set; }
        [DataMemberAttribute(Name="derived", Order=3)]
        public bool Derived { get; set; }
    }

}
