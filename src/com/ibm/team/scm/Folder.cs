/*
 * Folder types extend the versionable hierarchy rather than the simple item one. The full folder
 * adds only an integer flags member, serialized after any members inherited from Versionable.
 */
namespace com.ibm.team.scm
{
    using System;
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class FolderHandle : VersionableHandle, IFolderHandle 
    {       
    }
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class Folder : Versionable, IFolderHandle
    {
        [DataMember(Name="flags", Order=1)]
        public int Flags
        {
            get;
            set;
        }

    }

}
