/*
 * Records, for one folder in a given workspace and component, two historic basis indexes and a
 * historic basis identifier. The handle class is empty, and the full item implements the same
 * handle interface.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class FolderLastModifiedInWorkspaceEntryHandle : com.ibm.team.repository.SimpleItemHandle, IFolderLastModifiedInWorkspaceEntryHandle 
    {       
    }
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class FolderLastModifiedInWorkspaceEntry : com.ibm.team.repository.SimpleItem, IFolderLastModifiedInWorkspaceEntryHandle
    {
        [DataMember(Name="workspace", Order=1)]
        public IWorkspaceHandle Workspace
        {
            get;
            set;
        }

        [DataMember(Name="component", Order=2)]
        public IComponentHandle Component
        {
            get;
            set;
        }

        [DataMember(Name="folder", Order=3)]
        public IFolderHandle Folder
        {
            get;
            set;
        }

        /// <summary>
        /// Both indexes are plain longs with no relation enforced between them here. An absent
        /// element gives zero, which a reader cannot tell apart from a zero that was actually sent.
        /// </summary>
        [DataMember(Name="historicBasisIndex", Order=4)]
        public long HistoricBasisIndex
        {
            get;
            set;
        }

        [DataMember(Name="lastComparedHistoricBasisIndex", Order=5)]
        public long LastComparedHistoricBasisIndex
        {
            get;
            set;
        }

        [DataMember(Name="historicBasisId", Order=6)]
        public string HistoricBasisId
        {
            get;
            set;
        }

    }

}
