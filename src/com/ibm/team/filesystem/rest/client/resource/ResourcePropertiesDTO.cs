/*
 * Gathers what is known about one resource: its location as a full path, a ShareableDTO and a
 * remote PathDTO; a shared flag and its ShareDTO; item type, item and state ids; state flags; and
 * nested file, ignore, user, symlink and permission detail. ResourcesDTO holds an array of these,
 * and the nested members reuse FilePropertiesDTO, IgnoreReasonDTO, SymlinkPropertiesDTO and
 * PermissionsContextDTO from this namespace.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class ResourcePropertiesDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="fullPath", Order=1)]
        public string FullPath { get; set; }
        [DataMember(Name="path", Order=2)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO Path { get; set; }
        [DataMember(Name="remotePath", Order=3)]
        public com.ibm.team.filesystem.rest.client.core.PathDTO RemotePath { get; set; }
        [DataMember(Name="shared", Order=4)]
        public bool Shared { get; set; }
        [DataMember(Name="share", Order=5)]
        public com.ibm.team.filesystem.rest.client.core.ShareDTO Share { get; set; }
        [DataMember(Name="versionableItemType", Order=6)]
        public string VersionableItemType { get; set; }
        [DataMember(Name="itemId", Order=7)]
        public string ItemId { get; set; }
        [DataMember(Name="stateId", Order=8)]
        public string StateId { get; set; }
        /// <summary>
        /// Ignored, local, remote and dirty are independent bools; the type makes none of them
        /// exclusive of another, and each reads false when absent.
        /// </summary>
        [DataMember(Name="ignored", Order=9)]
        public bool Ignored { get; set; }
        [DataMember(Name="local", Order=10)]
        public bool Local { get; set; }
        [DataMember(Name="remote", Order=11)]
        public bool Remote { get; set; }
        [DataMember(Name="dirty", Order=12)]
        public bool Dirty { get; set; }
        /// <summary>
        /// Each nested object from here on may be null, for example when ignoreReason is absent, so
        /// check before dereferencing.
        /// </summary>
        [DataMember(Name="fileProperties", Order=13)]
        public FilePropertiesDTO FileProperties { get; set; }
        [DataMember(Name="ignoreReason", Order=14)]
        public IgnoreReasonDTO IgnoreReason { get; set; }
        [DataMember(Name="userProperties", Order=15)]
        public com.ibm.team.scm.Property[] UserProperties { get; set; }
        [DataMember(Name="symlinkProperties", Order=16)]
        public SymlinkPropertiesDTO SymlinkProperties { get; set; }
        [DataMember(Name="permissionsContext", Order=17)]
        public PermissionsContextDTO PermissionsContext { get; set; }
    }
}
