/*
 * Each getter reads its FilesystemClientResources property again on every call, while
 * FilesystemClientCommonMessages copies its texts into static fields once.
 */
using System;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Read-only access to localized texts of the filesystem client for the other parts of the
    /// client. Each property returns the resource with the same or a close name.
    /// </summary>
    public static class FilesystemClientResourceUtil
    {
        public static string AssociateWorkItems_process
        {
            get { return FilesystemClientResources.AssociateWorkItems_process; }
        }

        /// <summary>
        /// The name differs from the resource only in case: this reads INACCESSIBLE.
        /// </summary>
        public static string Inaccessible
        {
            get { return FilesystemClientResources.INACCESSIBLE; }
        }

        public static string LCS_Fetching_WorkItems
        {
            get { return FilesystemClientResources.LCS_Fetching_WorkItems; }
        }

        public static string LCS_Source_Msg_with_comp
        {
            get { return FilesystemClientResources.LCS_Source_Msg_with_comp; }
        }

        public static string LCS_source_msg
        {
            get { return FilesystemClientResources.LCS_source_msg; }
        }

        public static string LCS_target_msg
        {
            get { return FilesystemClientResources.LCS_target_msg; }
        }

        public static string LoadRuleDialogTitle
        {
            get { return FilesystemClientResources.LoadRuleDialogTitle; }
        }

        /// <summary>
        /// From here to LocateChangesetEditorShowResultView the getters read resources under other
        /// names (LCSTargetButton_, LocateChangeset_, LCS_Show_), so renaming a resource means
        /// updating the getter by hand.
        /// </summary>
        public static string LocateChangesetEditorButtonAddStream
        {
            get { return FilesystemClientResources.LCSTargetButton_addstream; }
        }

        public static string LocateChangesetEditorButtonAddWorkspace
        {
            get { return FilesystemClientResources.LCSTargetButton_addworkspace; }
        }

        public static string LocateChangesetEditorDisconnectedRepository
        {
            get { return FilesystemClientResources.LocateChangeset_RepositoryDisconnected; }
        }

        public static string LocateChangesetEditorShowResultError
        {
            get { return FilesystemClientResources.LCS_Show_Result_Error; }
        }

        public static string LocateChangesetEditorShowResultView
        {
            get { return FilesystemClientResources.LCS_Show_Result_View; }
        }

        /// <summary>
        /// The source and target getters read LCSEditor_ resources: the Label getters read the
        /// plain label and the Message getters the labelmessage variant.
        /// </summary>
        public static string LocateChangesetEditorSourceLabel
        {
            get { return FilesystemClientResources.LCSEditor_sourcelabel; }
        }

        public static string LocateChangesetEditorSourceMessage
        {
            get { return FilesystemClientResources.LCSEditor_sourcelabelmessage; }
        }

        public static string LocateChangesetEditorTargetLabel
        {
            get { return FilesystemClientResources.LCSEditor_targetlabel; }
        }

        public static string LocateChangesetEditorTargetMessage
        {
            get { return FilesystemClientResources.LCSEditor_targetlabelmessage; }
        }

        public static string LocateChangesetEditorTitle
        {
            get { return FilesystemClientResources.LocateChangesetEditor_Title; }
        }

        public static string LocateChangesetResultTextFormat
        {
            get { return FilesystemClientResources.LocateChangesetResult_TextFormat; }
        }

        /// <summary>
        /// The three MULTIPLE_SANDBOX getters keep the resource names unchanged.
        /// </summary>
        public static string MULTIPLE_SANDBOX_LOAD_DETAIL
        {
            get { return FilesystemClientResources.MULTIPLE_SANDBOX_LOAD_DETAIL; }
        }

        public static string MULTIPLE_SANDBOX_LOAD_MESSAGE
        {
            get { return FilesystemClientResources.MULTIPLE_SANDBOX_LOAD_MESSAGE; }
        }

        public static string MULTIPLE_SANDBOX_SHARE_TITLE
        {
            get { return FilesystemClientResources.MULTIPLE_SANDBOX_SHARE_TITLE; }
        }

        public static string NoChangesetIncluded
        {
            get { return FilesystemClientResources.NoChangesetIncluded; }
        }

        public static string OperationIsInProgress
        {
            get { return FilesystemClientResources.OperationIsInProgress; }
        }

        public static string REASON
        {
            get { return FilesystemClientResources.REASON; }
        }

        public static string RemoveWorkItems_process
        {
            get { return FilesystemClientResources.RemoveWorkItems_process; }
        }
    }
}
