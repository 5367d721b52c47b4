/*
 * Exposes command labels and progress messages from ScmWorkItemLibraryResources as static readonly
 * fields, so several commands can read them in one place. Each field keeps the value the resource
 * had when this class was first initialized, and later reads do not consult the resource again.
 */
using com.ibm.team.scm.workitem.resources;

namespace com.ibm.team.scm.workitem.util
{
    /// <summary>
    /// Utility class for resources used across multiple commands.
    /// </summary>
    public static class ScmWorkItemCommonResources
    {
        // Command Labels
        public static readonly string Share = ScmWorkItemLibraryResources.SHARE;
        public static readonly string ShareHelp = ScmWorkItemLibraryResources.SHARE_HELP;
        public static readonly string Disconnect = ScmWorkItemLibraryResources.DISCONNECT;
        public static readonly string DisconnectHelp = ScmWorkItemLibraryResources.DISCONNECT_HELP;

        /// <summary>
        /// Reuses the same resource that the pre-operation progress step shows while properties are
        /// being read.
        /// </summary>
        public static readonly string GettingResourceProperties = ScmWorkItemLibraryResources.Getting_Resouce_information;

        // Messages for Share with Deliver progress
        public static readonly string Sharing_Folder_Message = ScmWorkItemLibraryResources.Sharing_Folder_Message;
        /// <summary>
        /// The one-item and many-item variants are kept separate so callers can pick the message by
        /// item count.
        /// </summary>
        public static readonly string ShareWithDeliverMessageOneFolder = ScmWorkItemLibraryResources.ShareWithDeliverMessageOneFolder;
        public static readonly string ShareWithDeliverMessageManyFolders = ScmWorkItemLibraryResources.ShareWithDeliverMessageManyFolders;
        public static readonly string ShareWithDeliverTitle = ScmWorkItemLibraryResources.ShareWithDeliverTitle;

        public static readonly string Sharing_File_Message = ScmWorkItemLibraryResources.Sharing_File_Message;
        public static readonly string ShareWithDeliverMessageOneFile = ScmWorkItemLibraryResources.ShareWithDeliverMessageOneFile;
        public static readonly string ShareWithDeliverMessageManyFiles = ScmWorkItemLibraryResources.ShareWithDeliverMessageManyFiles;
        public static readonly string ShareFilesWithDeliverTitle = ScmWorkItemLibraryResources.ShareFilesWithDeliver;


    }
}
