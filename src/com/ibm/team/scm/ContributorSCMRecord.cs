/*
 * Serializes a per-contributor record holding a contributor handle and three time values kept as
 * 64-bit integers. The empty handle class and the full item share one handle interface.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class ContributorSCMRecordHandle : com.ibm.team.repository.SimpleItemHandle, IContributorSCMRecordHandle 
    {       
    }
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class ContributorSCMRecord : com.ibm.team.repository.SimpleItem, IContributorSCMRecordHandle
    {
        [DataMember(Name="contributor", Order=1)]
        public com.ibm.team.repository.IContributorHandle Contributor
        {
            get;
            set;
        }

        /// <summary>
        /// These are plain long values with no unit or conversion applied here, and an absent
        /// element deserializes as zero.
        /// </summary>
        [DataMember(Name="suspendTime", Order=2)]
        public long SuspendTime
        {
            get;
            set;
        }

        [DataMember(Name="lockTime", Order=3)]
        public long LockTime
        {
            get;
            set;
        }

        [DataMember(Name="pendingTime", Order=4)]
        public long PendingTime
        {
            get;
            set;
        }

    }

}
