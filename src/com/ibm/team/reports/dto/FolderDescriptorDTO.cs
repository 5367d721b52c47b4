/*
 * Describes a report folder as a serializable record: identifier, name, description, parent
 * identifier, process and project area identifiers, and shared and system flags. Identifiers are
 * plain strings, so nothing here checks their format, and members absent from incoming data stay
 * null or false.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    /// <summary>
    /// The contract namespace and each DataMember Name fix the wire names, so renaming the C#
    /// properties alone keeps the format unchanged.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class FolderDescriptorDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="folderUUID", Order=1)]    
        public string FolderUUID { get; set; }
        [DataMember(Name="name", Order=2)]    
        public string Name { get; set; }
        [DataMember(Name="description", Order=3)]    
        public string Description { get; set; }
        [DataMember(Name="parentUUID", Order=4)]    
        public string ParentUUID { get; set; }
        [DataMember(Name="processAreaUUID", Order=5)]    
        public string ProcessAreaUUID { get; set; }
        [DataMember(Name="shared", Order=6)]    
        public bool Shared { get; set; }
        [DataMember(Name="system", Order=7)]    
        public bool System { get; set; }
        [DataMember(Name="projectAreaUUID", Order=8)]    
        public string ProjectAreaUUID { get; set; }
    }
}
