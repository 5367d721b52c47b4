/*
 * Defines a group of contributors as an array of contributor handles plus name, summary and
 * description strings, all stored under wire names beginning with "internal".
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class ContributorGroup : Auditable, IContributorGroupHandle
    {
        [DataMember(Name="internalContributors", Order=1)]
        public IContributorHandle[] InternalContributors { get; set; }
        [DataMember(Name="internalName", Order=2)]    
        public string InternalName { get; set; }
        [DataMember(Name="internalSummary", Order=3)]    
        public string InternalSummary { get; set; }
        [DataMember(Name="internalDescription", Order=4)]    
        public string InternalDescription { get; set; }
    }
}
