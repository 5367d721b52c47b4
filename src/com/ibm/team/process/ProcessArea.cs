/*
 * Describes a process area: its name, unique name and descriptive text, the process data entries,
 * attachments, team data records and process description that configure it, its admins and
 * contributors, and its project area. ProcessDescription and the data entries are embedded values.
 * Attachments, people and the project area are held as handles.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessArea : com.ibm.team.repository.Auditable, IProcessAreaHandle
    {
        [DataMember(Name = "processData", Order = 1)]
        public ProcessDataEntry[] ProcessData {get; set; }
        
        [DataMember(Name = "descSummary", Order = 2)]
        public string DescSummary { get; set; }
        
        [DataMember(Name = "descDetails", Order = 3)]
        public com.ibm.team.repository.Content DescDetails { get; set; }
        
        [DataMember(Name = "archived", Order = 4)]
        public bool Archived { get; set; }
        
        [DataMember(Name = "internalProcessAttachments", Order = 5)]
        public IProcessAttachmentHandle[] InternalProcessAttachments {get; set; }
        
        /// <summary>
        /// Admins and Contributors are separate handle arrays. Nothing here requires an admin to
        /// also appear in Contributors.
        /// </summary>
        [DataMember(Name = "internalAdmins", Order = 6)]
        public com.ibm.team.repository.IContributorHandle[] InternalAdmins {get; set; }
        
        [DataMember(Name = "contributors", Order = 7)]
        public com.ibm.team.repository.IContributorHandle[] Contributors {get; set; }
        
        [DataMember(Name = "internalProcessDescription", Order = 8)]
        public ProcessDescription InternalProcessDescription { get; set; }
        
        [DataMember(Name = "teamDataRecords", Order = 9)]
        public TeamDataRecord[] TeamDataRecords {get; set; }
        
        [DataMember(Name = "name", Order = 10)]
        public string Name { get; set; }
        
        /// <summary>
        /// Stored beside Name, and this class neither derives nor checks either one.
        /// </summary>
        [DataMember(Name = "uniqueName", Order = 11)]
        public string UniqueName { get; set; }
        
        [DataMember(Name = "projectArea", Order = 12)]
        public IProjectAreaHandle ProjectArea { get; set; }
        
    }
}
