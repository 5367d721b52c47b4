/*
 * Caches a process provider: its name and URL, the attachments, team data records, process data
 * and iteration types held for it, and refresh bookkeeping. Remote last-modified and last-attempt
 * times are strings. The reference count and update status are plain ints, and errors are kept as
 * a message and a code.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessProviderCacheItem : com.ibm.team.repository.Auditable, IProcessProviderCacheItemHandle
    {
        [DataMember(Name = "internalRemoteLastModified", Order = 1)]
        public string InternalRemoteLastModified { get; set; }
        
        [DataMember(Name = "internalLastUpdateAttempted", Order = 2)]
        public string InternalLastUpdateAttempted { get; set; }
        
        /// <summary>
        /// A bare int with no bounds or increment logic here. An absent element leaves 0.
        /// </summary>
        [DataMember(Name = "internalReferenceCount", Order = 3)]
        public int InternalReferenceCount { get; set; }
        
        [DataMember(Name = "internalProviderName", Order = 4)]
        public string InternalProviderName { get; set; }
        
        [DataMember(Name = "internalProviderUrl", Order = 5)]
        public string InternalProviderUrl { get; set; }
        
        [DataMember(Name = "internalProcessAttachments", Order = 6)]
        public ProcessAttachmentCacheItem[] InternalProcessAttachments {get; set; }
        
        [DataMember(Name = "internalTeamDataRecords", Order = 7)]
        public TeamDataRecord[] InternalTeamDataRecords {get; set; }
        
        [DataMember(Name = "internalProcessData", Order = 8)]
        public ProcessDataEntry[] InternalProcessData {get; set; }
        
        /// <summary>
        /// The status and the error code are bare ints whose meanings this class does not define.
        /// An absent element yields 0.
        /// </summary>
        [DataMember(Name = "internalUpdateStatus", Order = 9)]
        public int InternalUpdateStatus { get; set; }
        
        [DataMember(Name = "internalErrorMessage", Order = 10)]
        public string InternalErrorMessage { get; set; }
        
        [DataMember(Name = "internalErrorCode", Order = 11)]
        public int InternalErrorCode { get; set; }
        
        [DataMember(Name = "internalIterationTypes", Order = 12)]
        public IterationTypeCacheItem[] InternalIterationTypes {get; set; }
        
    }
}
