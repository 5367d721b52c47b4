using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.itemssources.filebrowser
{
    /// <summary>
    /// The RepositoryItemType enum represents the type of items that can go into the RepositorySource
    /// </summary>
    public enum RepositoryItemType
    {
        /// <summary>
        ///  Item is a indicator of type Workspace.
        /// </summary>
        WORKSPACE,

        /// <summary>
        ///  Item is a indicator of type Component.
        /// </summary>
        COMPONENT,

        /// <summary>
        ///  Item is a indicator of type Folder.
        /// </summary>
        FOLDER,

        /// <summary>
        ///  Item is a indicator of type File.
        /// </summary>
        FILE,

        /// <summary>
        ///  Item is a indicator of type Symbolic Link.
        /// </summary>
        SYM_LINK,

        /// <summary>
        ///  Unknown Item type.
        /// </summary>
        UNKNOWN
    }
}
