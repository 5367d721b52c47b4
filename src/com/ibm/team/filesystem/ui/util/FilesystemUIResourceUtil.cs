/*
 * Exposes user-interface text for file system commands, menus, dialogs, progress and error
 * messages as read-only static properties. Each property forwards to a member of
 * FilesystemUILibraryResources and returns it unchanged. No state is kept here and no call order
 * is needed: every getter reads its resource member at the moment it is called. Several properties
 * share one resource member, so editing that member changes each of them together.
 */
using System;
using com.ibm.team.filesystem.ui.resources;
namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Declared static, so it has no instances; every member is a get-only static property, so
    /// callers can read these strings here but cannot write them.
    /// </summary>
    public static class FilesystemUIResourceUtil
    {

       public static string AssignComment
        {
           get { return FilesystemUILibraryResources.AssignComment; }
        }

        public static string FetchingChangeSets
        {
           get { return FilesystemUILibraryResources.FetchingChangeSets; }
        }

        public static string AssociateWorkItems
        {
           get { return FilesystemUILibraryResources.AssociateWorkItems; }
        }

        public static string AssociateWorkItem_Menu
        {
           get { return FilesystemUILibraryResources.AssociateWorkItem_Menu; }
        }

        public static string FetchingRepositories
        {
           get { return FilesystemUILibraryResources.FetchingRepositories; }
        }

        public static string RemoveWorkItems
        {
           get { return FilesystemUILibraryResources.RemoveWorkItems; }
        }

        public static string RemoveWorkItem_Menu
        {
           get { return FilesystemUILibraryResources.RemoveWorkItem_Menu; }
        }

        /// <summary>
        /// Reads RemoveOnWorkItem_Menu, not a member with the property's own name, so the Command
        /// part of the name has no counterpart in the resource class; renaming either side means
        /// checking the other.
        /// </summary>
        public static string RemoveOnWorkItemCommand_Menu
        {
           get { return FilesystemUILibraryResources.RemoveOnWorkItem_Menu; }
        }

        public static string NoWorkItemsInChangeSets
        {
           get { return FilesystemUILibraryResources.NoWorkItemsInChangeSets; }
        }

        public static string RemoveWorkItemsWarning
        {
           get { return FilesystemUILibraryResources.RemoveWorkItemsWarning; }
        }

       public static string ResolveWorkItems
       {
           get { return FilesystemUILibraryResources.ResolveWorkItems; }
       }

       /// <summary>
       /// Like RemoveOnWorkItemCommand_Menu, this reads a resource without Command in its name,
       /// here ResolveWorkItem_Menu.
       /// </summary>
       public static string ResolveWorkItemCommand_Menu
       {
           get { return FilesystemUILibraryResources.ResolveWorkItem_Menu; }
       }

       public static string ProblemResolvingWorkItems
       {
           get { return FilesystemUILibraryResources.ProblemResolvingWorkItems; }
       }

       public static string ResolvingWorkitems
       {
           get { return FilesystemUILibraryResources.ResolvingWorkitems; }
       }

        /// <summary>
        /// Reads GeneralProgressMessage, the same resource the GeneralProgressMessage property
        /// further down returns, so both properties always give identical text.
        /// </summary>
        public static string OperationIsInProgress
        {
            get { return FilesystemUILibraryResources.GeneralProgressMessage; }
        }

        /// <summary>
        /// Reads GeneralFailedMessage; no other property here exposes that resource.
        /// </summary>
        public static string OperationFailedMessage
        {
            get { return FilesystemUILibraryResources.GeneralFailedMessage; }
        }

        /// <summary>
        /// From here through IgnoreFailedMessage, all properties but IgnoreWarningMessage read a
        /// resource whose name differs from their own, such as Ignore_Menu for IgnoreCommand_Menu
        /// and IgnoreProgress for IgnoreProgressMessage, so the backing name has to be read from
        /// each getter.
        /// </summary>
        public static string IgnoreCommand_Menu
        {
            get { return FilesystemUILibraryResources.Ignore_Menu; }
        }

        /// <summary>
        /// Despite the Str suffix, this and RemoveFromIgnoreCommandStr read _Menu resources:
        /// AddToIgnore_Menu and RemoveFromIgnore_Menu.
        /// </summary>
        public static string AddToIgnoreCommandStr
        {
            get { return FilesystemUILibraryResources.AddToIgnore_Menu; }
        }

        public static string RemoveFromIgnoreCommandStr
        {
            get { return FilesystemUILibraryResources.RemoveFromIgnore_Menu; }
        }

        public static string IgnoreTitleStr
        {
            get { return FilesystemUILibraryResources.IgnoreTitle; }
        }

        public static string IgnoreProgressMessage
        {
            get { return FilesystemUILibraryResources.IgnoreProgress; }
        }

        public static string IgnoreWarningTitleStr
        {
            get { return FilesystemUILibraryResources.IgnoreWarningTitle; }
        }

        public static string IgnoreWarningMessage
        {
            get { return FilesystemUILibraryResources.IgnoreWarningMessage; }
        }

        public static string IgnoreFailedMessage
        {
            get { return FilesystemUILibraryResources.IgnoreFailed; }
        }

        /// <summary>
        /// Reads MovedFrom_Resource, whose name has an underscore that the property name lacks.
        /// </summary>
        public static string MovedFromResource
        {
            get { return FilesystemUILibraryResources.MovedFrom_Resource; }
        }

        /// <summary>
        /// This and the next two properties read resources with a _Menu suffix, while their own
        /// names end in Menu without the underscore.
        /// </summary>
        public static string ReverseChangeSetMenu
        {
            get { return FilesystemUILibraryResources.ReverseChangeSet_Menu; }
        }

        public static string EditCommentMenu
        {
            get { return FilesystemUILibraryResources.EditComment_Menu; }
        }

        public static string CopyUrlMenu
        {
            get { return FilesystemUILibraryResources.CopyUrl_Menu; }
        }

        #region DeliverAndResolveWorkItem
        /// <summary>
        /// This group sets the pattern that the check-in, combine and duplicate groups repeat: a
        /// TitleStr property reads a resource ending in Title, and the _Menu and Failed properties
        /// each read the resource of their own name.
        /// </summary>
        public static string DeliverAndResolveWorkItemTitleStr
        {
            get { return FilesystemUILibraryResources.DeliverAndResolveWorkItemTitle; }
        }
        public static string DeliverAndResolveWorkItem_Menu
        {
            get { return FilesystemUILibraryResources.DeliverAndResolveWorkItem_Menu; }
        }
        public static string DeliverAndResolveWorkItemFailed
        {
            get { return FilesystemUILibraryResources.DeliverAndResolveWorkItemFailed; }
        }
        #endregion

        #region SubmitForReview
        /// <summary>
        /// The SubmitForReview properties read resources named SubmitChangeSetForReview..., except
        /// the CheckinAndSubmit one, which reads SubmitforReviewCheckinAndSubmit, the suspend
        /// title, which reads CONFIRM_CHECKIN_TITLE, and CancelButtonLabel.
        /// </summary>
        public static string SubmitForReviewTitleStr
        {
            get { return FilesystemUILibraryResources.SubmitChangeSetForReviewTitle; }
        }
        public static string SubmitForReviewCommand_Menu
        {
            get { return FilesystemUILibraryResources.SubmitChangeSetForReview_Menu; }
        }
        public static string SubmitForReviewFailed
        {
            get { return FilesystemUILibraryResources.SubmitChangeSetForReviewFailed; }
        }
        /// <summary>
        /// Reads CONFIRM_CHECKIN_TITLE, whose name follows neither the SubmitChangeSetForReview
        /// pattern nor the Title suffix of the other title properties; editing that resource
        /// changes this text too.
        /// </summary>
        public static string SubmitForReviewSuspendCheckInChanges
        {
            get { return FilesystemUILibraryResources.CONFIRM_CHECKIN_TITLE; }
        }
        public static string SubmitForReviewSuspendWarningCheckIn
        {
            get { return FilesystemUILibraryResources.SubmitChangeSetForReviewWarningCheckIn; }
        }
        public static string SubmitForReviewCheckinAndSubmit
        {
            get { return FilesystemUILibraryResources.SubmitforReviewCheckinAndSubmit; }
        }
        public static string SubmitChangeSetForReview
        {
            get { return FilesystemUILibraryResources.SubmitChangeSetForReview; }
        }

        /// <summary>
        /// Kept inside the SubmitForReview region, but its resource, CancelButtonLabel, carries no
        /// review prefix.
        /// </summary>
        public static string CancelButtonLabel
        {
            get { return FilesystemUILibraryResources.CancelButtonLabel; }
        }
        #endregion

        #region checkInAndAssociateWorkItem
        /// <summary>
        /// Follows the same title, menu and failure triple as the deliver-and-resolve group; only
        /// the Title property adds a Str suffix that the resource lacks.
        /// </summary>
        public static string CheckInAndAssociateWorkItemTitleStr
        {
            get { return FilesystemUILibraryResources.CheckInAndAssociateWorkItemTitle; }
        }
        public static string CheckInAndAssociateWorkItem_Menu
        {
            get { return FilesystemUILibraryResources.CheckInAndAssociateWorkItem_Menu; }
        }
        public static string CheckInAndAssociateWorkItemFailed
        {
            get { return FilesystemUILibraryResources.CheckInAndAssociateWorkItemFailed; }
        }
        #endregion

        #region Duplicate/Combine ChangeSets
        /// <summary>
        /// Combine and Duplicate each expose the same five kinds of text: title, menu, failure,
        /// workspace conflicts warning and work item link warning. Only the TitleStr properties
        /// differ in name from their resources, which end in Title.
        /// </summary>
        public static string CombineChangeSetsTitleStr
        {
            get { return FilesystemUILibraryResources.CombineChangeSetsTitle; }
        }
        public static string CombineChangeSets_Menu
        {
            get { return FilesystemUILibraryResources.CombineChangeSets_Menu; }
        }
        public static string CombineChangeSetsFailed
        {
            get { return FilesystemUILibraryResources.CombineChangeSetsFailed; }
        }
        public static string CombineChangeSetsWorkspaceConflictsWarning
        {
            get { return FilesystemUILibraryResources.CombineChangeSetsWorkspaceConflictsWarning; }
        }
        public static string CombineChangeSetsWorkItemLinkWarning
        {
            get { return FilesystemUILibraryResources.CombineChangeSetsWorkItemLinkWarning; }
        }
        public static string DuplicateChangeSetTitleStr
        {
            get { return FilesystemUILibraryResources.DuplicateChangeSetTitle; }
        }
        public static string DuplicateChangeSet_Menu
        {
            get { return FilesystemUILibraryResources.DuplicateChangeSet_Menu; }
        }
        public static string DuplicateChangeSetFailed
        {
            get { return FilesystemUILibraryResources.DuplicateChangeSetFailed; }
        }
        public static string DuplicateChangeSetWorkspaceConflictsWarning
        {
            get { return FilesystemUILibraryResources.DuplicateChangeSetWorkspaceConflictsWarning; }
        }
        public static string DuplicateChangeSetWorkItemLinkWarning
        {
            get { return FilesystemUILibraryResources.DuplicateChangeSetWorkItemLinkWarning; }
        }
        #endregion

        /// <summary>
        /// Three title and message pairs for suspending, activating and delivering current work;
        /// each title property adds Str to its resource name, and each message property matches its
        /// resource exactly.
        /// </summary>
        public static string CurrentWorkSuspendConfirmTitleStr
        {
            get { return FilesystemUILibraryResources.CurrentWorkSuspendConfirmTitle; }
        }
        public static string CurrentWorkSuspendConfirmMessage
        {
            get { return FilesystemUILibraryResources.CurrentWorkSuspendConfirmMessage; }
        }
        public static string CurrentWorkActivateConfirmTitleStr
        {
            get { return FilesystemUILibraryResources.CurrentWorkActivateConfirmTitle; }
        }
        public static string CurrentWorkActivateConfirmMessage
        {
            get { return FilesystemUILibraryResources.CurrentWorkActivateConfirmMessage; }
        }
        public static string CurrentWorkDeliverConfirmTitleStr
        {
            get { return FilesystemUILibraryResources.CurrentWorkDeliverConfirmTitle; }
        }
        public static string CurrentWorkDeliverConfirmMessage
        {
            get { return FilesystemUILibraryResources.CurrentWorkDeliverConfirmMessage; }
        }

        #region WorkItem-related
        public static string MissingWorkItemForDeliver
        {
            get { return FilesystemUILibraryResources.MissingWorkItemForDeliver; }
        }
        public static string MissingWorkItemForReview
        {
            get { return FilesystemUILibraryResources.MissingWorkItemForReview; }
        }
        #endregion

        #region Change Request Operations
        /// <summary>
        /// AssociateChangeRequest is also returned by AssocateChangeRequestMenu below, while
        /// AssociateChangeRequest_Menu reads a separate resource, so the two menu-named properties
        /// can return different text.
        /// </summary>
        public static string AssociateChangeRequest
        {
            get { return FilesystemUILibraryResources.AssociateChangeRequest; }
        }
        /// <summary>
        /// OpenChangeRequests is read here and again by OpenChangeRequestsMenu, so both always
        /// yield the same string.
        /// </summary>
        public static string OpenChangeRequests
        {
            get { return FilesystemUILibraryResources.OpenChangeRequests; }
        }
        #endregion

        #region Progress/Error messages
        /// <summary>
        /// Returns the same resource as OperationIsInProgress.
        /// </summary>
        public static string GeneralProgressMessage
        {
            get { return FilesystemUILibraryResources.GeneralProgressMessage; }
        }
        #endregion

        #region related artifacts
        public static string RelatedArtifactsMenu
        {
            get { return FilesystemUILibraryResources.RelatedArtifacts_Menu; }
        }


        /// <summary>
        /// Distinct from AssocateChangeRequestMenu below: this reads AssociateChangeRequest_Menu,
        /// and that one reads AssociateChangeRequest.
        /// </summary>
        public static string AssociateChangeRequest_Menu
        {
            get { return FilesystemUILibraryResources.AssociateChangeRequest_Menu; }
        }

        public static string AssocateChangeRequestMenu
        {
            get { return FilesystemUILibraryResources.AssociateChangeRequest; }
        }

        /// <summary>
        /// Property and resource share the name RemoveChangeRequestsMenu, with no underscore,
        /// unlike RelatedArtifacts_Menu and AssociateChangeRequest_Menu in this region.
        /// </summary>
        public static string RemoveChangeRequestsMenu
        {
            get { return FilesystemUILibraryResources.RemoveChangeRequestsMenu; }
        }

        public static string OpenChangeRequestsMenu
        {
           get{ return FilesystemUILibraryResources.OpenChangeRequests;}
        }

        public static string SelectChangeRequestTitle
        {
            get { return FilesystemUILibraryResources.SelectChangeRequestTitle; }
        }
        #endregion

        public static string SearchSnapshotsCaption
        {
            get { return FilesystemUILibraryResources.SearchSnapshotsCaption; }
        }

        public static string AddSnapshots
        {
            get { return FilesystemUILibraryResources.AddSnapshots; }
        }
        /// <summary>
        /// Both the ChangeSets and Changesets casings occur in property and resource names; in this
        /// group each property name matches its resource exactly, except ChangesetsFormat.
        /// </summary>
        public static string ChangeSetsIncludedDirectly
        {
            get { return FilesystemUILibraryResources.ChangeSetsIncludedDirectly; }
        }

        public static string ChangesetsIncluded
        {
            get { return FilesystemUILibraryResources.ChangesetsIncluded; }
        }

        public static string ChangeSetsIncludedIndirectly
        {
            get { return FilesystemUILibraryResources.ChangeSetsIncludedIndirectly; }
        }

        public static string ERROR
        {
            get { return FilesystemUILibraryResources.ERROR; }
        }

        public static string ChangesetsNotIncluded
        {
            get { return FilesystemUILibraryResources.ChangesetsNotIncluded; }
        }

        /// <summary>
        /// Reads the singular ChangesetFormat resource, not a ChangesetsFormat member.
        /// </summary>
        public static string ChangesetsFormat
        {
            get { return FilesystemUILibraryResources.ChangesetFormat; }
        }

        public static string ChangeSetViaPortingFormat
        {


            get { return FilesystemUILibraryResources.ChangeSetViaPortingFormat; }
        }

        public static string IncludedByFolderTitle
        {
            get { return FilesystemUILibraryResources.IncludedByFolderTitle; }
        }
        #region baseline
        /// <summary>
        /// In this region the property names are singular where the resources are plural:
        /// FetchingBaseline, NoBaseline and ErrorFetchingBaseline read FetchingBaselines,
        /// NoBaselines and ErrorFetchingBaselines; only Baselines matches.
        /// </summary>
        public static string FetchingBaseline 
        {
            get { return FilesystemUILibraryResources.FetchingBaselines; }
        }
        public static string Baselines 
        {
            get { return FilesystemUILibraryResources.Baselines; }
        }
        public static string NoBaseline 
        {
            get { return FilesystemUILibraryResources.NoBaselines; }
        }
        public static string ErrorFetchingBaseline 
        {
            get { return FilesystemUILibraryResources.ErrorFetchingBaselines; }
        }
        #endregion
    }
}
