namespace com.ibm.team.filesystem.changeset.data
{
    /// <summary>
    /// Type of a ChangesetItem, as returned by getType().
    /// </summary>
    // Values are obtained from the corresponding ENUM and need to be kept in sync.
    public enum ChangesetTreeItemType
    {
        /// <summary>
        /// A complete, named component baseline.
        /// </summary>
        BASELINE = 0,

        /// <summary>
        /// A component
        /// </summary>
        COMPONENT = 1,

        /// <summary>
        /// Folder
        /// </summary>
        FOLDER = 2,

        /// <summary>
        /// Incoming Folder
        /// </summary>
        IN_FOLDER = 3,

        /// <summary>
        /// Outgoing Folder
        /// </summary>
        OUT_FOLDER = 4,

        /// <summary>
        /// File part of an incoming or outgoing set
        /// </summary>
        FILE = 5,

        /// <summary>
        /// Symbolic File
        /// </summary>
        SYMLINK = 6,

        /// <summary>
        /// Incoming or outgoing changeset
        /// </summary>
        CHANGESET = 7,

        /// <summary>
        /// Unresolvable
        /// </summary>
        UNRESOLVED = 8,

        /// <summary>
        /// A group
        /// </summary>
        GROUP = 9,

        ONLY_IN_GROUP = GROUP,

        /// <summary>
        /// related group
        /// </summary>
        RELATED_GROUP = 10,

        /// <summary>
        /// An unknown type of changeset entry
        /// </summary>
        UNKNOWN = 11
    }
}
