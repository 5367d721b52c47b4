/*
 * Serializes a progress monitor item carrying a cancellation flag, a creation time and a message,
 * next to an empty handle class that shares its interface.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class RepositoryProgressMonitorHandle : com.ibm.team.repository.SimpleItemHandle, IRepositoryProgressMonitorHandle 
    {       
    }
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class RepositoryProgressMonitor : com.ibm.team.repository.SimpleItem, IRepositoryProgressMonitorHandle
    {
        [DataMember(Name="isCancelled", Order=1)]
        public bool IsCancelled
        {
            get;
            set;
        }

        /// <summary>
        /// A string rather than a date type, so its format is left to whoever produces and reads
        /// it.
        /// </summary>
        [DataMember(Name="created", Order=2)]
        public string Created
        {
            get;
            set;
        }

        [DataMember(Name="message", Order=3)]
        public string Message
        {
            get;
            set;
        }

    }

}
