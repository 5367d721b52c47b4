/*
 * Exposes user-visible strings for the file system UI as static fields, each read from the
 * localized resource class when the type is initialized, plus one environment variable name. The
 * fields fall into groups: filtered-component messages, rename prompts, rename-in-repository
 * dialogs, rename operation prompts, conflict resolution labels and a compare editor command
 * label.
 */
using System;
using com.ibm.team.scm.ui;
using Resources = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources;

namespace com.ibm.team.filesystem.ui
{
    public class FileSystemUILibraryConstants
    {
        public static string MultipleFilteredComponentsMessage = Resources.MultipleFilteredComponentsMessage;
        public static string OneFilteredComponentsMessage = Resources.OneFilteredComponentsMessage;
        public static string SubmitChangeSetForReviewTitle = Resources.SubmitChangeSetForReviewTitle;

        public static string RenameFileTitle = Resources.RENAME_FILE_TITLE;
        public static string RenameFolderTitle = Resources.RENAME_FOLDER_TITLE;
        public static string RenameInRepository = Resources.RenameInRepository;
        public static string NewNameMessage = Resources.NEW_NAME_MESSAGE;
        public static string RenameInRepositoryMessage = Resources.RENAME_IN_REPOSITORY_MESSAGE;
        public static string RenameInRepositoryFailedTitle = Resources.RENAME_IN_REPOSITORY_FAILED_TITLE;
        public static string RenameInRepositoryFailedMessage = Resources.RENAME_IN_REPOSITORY_FAILED_MESSAGE;

        public static string CloseSolutionMessage = Resources.RenameOperation_CloseSolutionMessage;
        public static string PromptForCheckin = Resources.RenameOperation_PromptForCheckin;

        public static String AutoResolveTitle = Resources.AutoResolve;
        public static String ResolveWithMine = Resources.ResolveWithMine;
        public static String ResolveWithProposed = Resources.ResolveWithProposed;
        public static String ResolveAsMerged = Resources.ResolveAsMerged;

        public static readonly string OpenInCompareEditor =
            Resources.OpenInCompareEditorCommand;

        /// <summary>
        /// Holds only the name of an environment variable; this class never reads the variable's
        /// value.
        /// </summary>
        public static readonly string EnvVariableToShowPortInPendingChanges =
            "IBM_RTC_SHOW_MERGE_QUEUE_IN_PENDING_CHANGES";



    }
}
