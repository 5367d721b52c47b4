/*
 * Exposes build UI strings as static read-only properties, each getter forwarding to one
 * BuildUIResources key, except one that reads CommonMessages. Nothing is cached, so every read
 * goes back to the resource class. Several property names differ from the keys they read, so
 * search by key when tracing a string to its resource. Related title, message, error, progress and
 * _Menu strings are grouped in regions by build action.
 */
using System;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.build.ui
{
    public class BuildUIResourceUtil
    {
        #region Tag Build Message Properties

        /// <summary>
        /// Tag strings start here; the _Menu variant reads its own key, so its wording can differ
        /// from the message strings that follow.
        /// </summary>
        public static string TagBuildResult_Menu
        {
            get
            {
                return BuildUIResources.TagBuildResult_Menu;
            }
        }

        /// <summary>
        /// Name and key differ: this reads TaggingbuildresultMsg, with that casing, not a key named
        /// TagBuildResultMsg.
        /// </summary>
        public static string TagBuildResultMsg
        {
            get
            {
                return BuildUIResources.TaggingbuildresultMsg;
            }
        }

        /// <summary>
        /// Reads TaggingBuild, a separate key from the one behind TagBuildResultMsg even though
        /// both concern tagging.
        /// </summary>
        public static string TaggingBuild
        {
            get
            {
                return BuildUIResources.TaggingBuild;
            }
        }

        /// <summary>
        /// Tagging error text, read from the key of the same name.
        /// </summary>
        public static string ErrorTaggingBuildResult
        {
            get
            {
                return BuildUIResources.ErrorTaggingBuildResult;
            }
        }

        #endregion

        #region Delete Build Message Properties

        /// <summary>
        /// The property name adds Build, but the key read is DeleteResult_Menu.
        /// </summary>
        public static string DeleteBuildResult_Menu
        {
            get
            {
                return BuildUIResources.DeleteResult_Menu;
            }
        }

        /// <summary>
        /// Title key for delete, separate from the _Menu and progress keys.
        /// </summary>
        public static string DeleteBuildResultTitle
        {
            get
            {
                return BuildUIResources.DeleteBuildResultTitle;
            }
        }

        /// <summary>
        /// Reads DeletingBuildResultMsg, the key of the same name.
        /// </summary>
        public static string DeletingBuildResultMsg
        {
            get
            {
                return BuildUIResources.DeletingBuildResultMsg;
            }
        }

        /// <summary>
        /// Delete-specific error text; GenericErrorExecutingOperation below covers the general case
        /// from a different resource class.
        /// </summary>
        public static string ErrorDeletingBuildResult
        {
                get {
                return BuildUIResources.ErrorDeletingBuildResult;
            }
        }

        /// <summary>
        /// The one property here that reads CommonMessages rather than BuildUIResources, so its
        /// text lives outside the build resources.
        /// </summary>
        public static string GenericErrorExecutingOperation
        {
            get
            {
                return CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE;
            }
        }

        /// <summary>
        /// Name and key differ: this reads the shorter ConfirmDelete key.
        /// </summary>
        public static string ConfirmDeleteBuildResult
        {
            get
            {
                return BuildUIResources.ConfirmDelete;
            }
        }

        #endregion

        #region Cancel and Abandon Build Message Properties

        /// <summary>
        /// Cancel and abandon have separate error keys, so each can report its own wording.
        /// </summary>
        public static string ErrorCancelBuild
        {
            get
            {
                return BuildUIResources.ErrorCancelBuild;
            }
        }

        /// <summary>
        /// Reads ErrorAbandonBuild; the other abandon strings sit in a later region.
        /// </summary>
        public static string ErrorAbandonBuild
        {
            get
            {
                return BuildUIResources.ErrorAbandonBuild;
            }
        }

        #endregion

        #region Compare Build Message Properties

        /// <summary>
        /// Compare strings come in pairs, a base key and a _Menu key, each read independently.
        /// </summary>
        public static string CompareWithLatestInStream
        {
            get
            {
                return BuildUIResources.CompareWithLatestInStream;
            }
        }

        /// <summary>
        /// The _Menu partner of CompareWithLatestInStream.
        /// </summary>
        public static string CompareWithLatestInStream_Menu
        {
            get
            {
                return BuildUIResources.CompareWithLatestInStream_Menu;
            }
        }

        /// <summary>
        /// Base key for comparing with a snapshot.
        /// </summary>
        public static string CompareWithSnapshot
        {
            get
            {
                return BuildUIResources.CompareWithSnapshot;
            }
        }

        /// <summary>
        /// The _Menu partner of CompareWithSnapshot.
        /// </summary>
        public static string CompareWithSnapshot_Menu
        {
            get
            {
                return BuildUIResources.CompareWithSnapshot_Menu;
            }
        }

        /// <summary>
        /// Name and key differ: this reads ErrorShowingBuildChanges.
        /// </summary>
        public static string ErrorShowingChanges
        {
            get
            {
                return BuildUIResources.ErrorShowingBuildChanges;
            }
        }

        /// <summary>
        /// Stream-creation error text, kept in this region although NewStreamFromBuild sits in the
        /// next one.
        /// </summary>
        public static string ErrorCreatingStream
        {
            get
            {
                return BuildUIResources.ErrorCreatingStream;
            }
        }

        /// <summary>
        /// Workspace-creation counterpart of ErrorCreatingStream.
        /// </summary>
        public static string ErrorCreatingWorkspace
        {
            get
            {
                return BuildUIResources.ErrorCreatingWorkspace;
            }
        }

        #endregion

        #region Show Changes for Build Message Properties

        /// <summary>
        /// Request progress text kept in this region; RequestBuild and its title are in the Request
        /// Build region.
        /// </summary>
        public static string RequestingBuildFor
        {
            get
            {
                return BuildUIResources.RequestingBuildFor;
            }
        }

        /// <summary>
        /// Reads ErrorRequestingBuild, the key of the same name.
        /// </summary>
        public static string ErrorRequestingBuild
        {
            get
            {
                return BuildUIResources.ErrorRequestingBuild;
            }
        }

        /// <summary>
        /// Base key for showing changes; its _Menu key follows.
        /// </summary>
        public static string ShowChangesForBuild
        {
            get
            {
                return BuildUIResources.ShowChangesForBuild;
            }
        }

        /// <summary>
        /// The _Menu partner of ShowChangesForBuild.
        /// </summary>
        public static string ShowChangesForBuild_Menu
        {
            get
            {
                return BuildUIResources.ShowChangesForBuild_Menu;
            }
        }

        /// <summary>
        /// Base key for a new stream from a build; the matching error text is ErrorCreatingStream.
        /// </summary>
        public static string NewStreamFromBuild
        {
            get
            {
                return BuildUIResources.NewStreamFromBuild;
            }
        }

        /// <summary>
        /// The _Menu partner of NewStreamFromBuild.
        /// </summary>
        public static string NewStreamFromBuild_Menu
        {
            get
            {
                return BuildUIResources.NewStreamFromBuild_Menu;
            }
        }

        /// <summary>
        /// The property is spelled NewWorksapceFromBuild while the key is NewWorkspaceFromBuild;
        /// callers must use the property spelling.
        /// </summary>
        public static string NewWorksapceFromBuild
        {
            get
            {
                return BuildUIResources.NewWorkspaceFromBuild;
            }
        }

        /// <summary>
        /// The same spelling difference applies to this _Menu property and its key
        /// NewWorkspaceFromBuild_Menu.
        /// </summary>
        public static string NewWorksapceFromBuild_Menu
        {
            get
            {
                return BuildUIResources.NewWorkspaceFromBuild_Menu;
            }
        }

        /// <summary>
        /// Base key for comparing with a workspace or stream.
        /// </summary>
        public static string CompareWithWorkspaceOrStream
        {
            get
            {
                return BuildUIResources.CompareWithWorkspaceOrStream;
            }
        }

        /// <summary>
        /// The _Menu partner of CompareWithWorkspaceOrStream.
        /// </summary>
        public static string CompareWithWorkspaceOrStream_Menu
        {
            get
            {
                return BuildUIResources.CompareWithWorkspaceOrStream_Menu;
            }
        }

        #endregion

        #region Abandon and Cancel Build Message Properties

        /// <summary>
        /// Second cancel and abandon region; the matching error strings are ErrorCancelBuild and
        /// ErrorAbandonBuild above.
        /// </summary>
        public static string AbandonBuild
        {
            get
            {
                return BuildUIResources.AbandonBuild;
            }
        }

        /// <summary>
        /// The _Menu partner of AbandonBuild.
        /// </summary>
        public static string AbandonBuild_Menu
        {
            get
            {
                return BuildUIResources.AbandonBuild_Menu;
            }
        }

        /// <summary>
        /// AbandonBuildMsg, AbandonBuildMsg1 and AbandonBuildMsg2 are three separate keys, each
        /// returned as is.
        /// </summary>
        public static string AbandonBuildMsg
        {
            get
            {
                return BuildUIResources.AbandonBuildMsg;
            }
        }

        /// <summary>
        /// Cancel has a _Menu property but, unlike abandon, no base-key property.
        /// </summary>
        public static string CancelBuild_Menu
        {
            get
            {
                return BuildUIResources.CancelBuild_Menu;
            }
        }

        /// <summary>
        /// Cancel message text; the confirmation wording comes from CancelBuildConfirm instead.
        /// </summary>
        public static string CancelBuildMsg
        {
            get
            {
                return BuildUIResources.CancelBuildMsg;
            }
        }

        /// <summary>
        /// First of the two numbered abandon keys.
        /// </summary>
        public static string AbandonBuildMsg1
        {
            get
            {
                return BuildUIResources.AbandonBuildMsg1;
            }
        }

        /// <summary>
        /// Second of the two numbered abandon keys.
        /// </summary>
        public static string AbandonBuildMsg2
        {
            get
            {
                return BuildUIResources.AbandonBuildMsg2;
            }
        }

        /// <summary>
        /// A title key with no action in its name, read from ConfirmActionTitle.
        /// </summary>
        public static string ConfirmActionTitle
        {
            get
            {
                return BuildUIResources.ConfirmActionTitle;
            }
        }

        /// <summary>
        /// Cancel confirmation text, separate from CancelBuildMsg.
        /// </summary>
        public static string CancelBuildConfirm
        {
            get
            {
                return BuildUIResources.CancelBuildConfirm;
            }
        }

        #endregion

        #region Compare Builds Message Properties

        /// <summary>
        /// Reads FetchingBuildData, separate from FetchingBuildDef in the Request Build region.
        /// </summary>
        public static string FetchingBuildData
        {
            get
            {
                return BuildUIResources.FetchingBuildData;
            }
        }

        /// <summary>
        /// Base key for comparing builds; its _Menu key follows.
        /// </summary>
        public static string CompareBuilds
        {
            get
            {
                return BuildUIResources.CompareBuilds;
            }
        }

        /// <summary>
        /// The _Menu partner of CompareBuilds.
        /// </summary>
        public static string CompareBuilds_Menu
        {
            get
            {
                return BuildUIResources.CompareBuilds_Menu;
            }
        }

        /// <summary>
        /// General compare error text; the no-workspace case has its own key, read by
        /// CannotCompareBuildsNoWorkspace.
        /// </summary>
        public static string ErrorCompareBuilds
        {
            get
            {
                return BuildUIResources.ErrorCompareBuilds;
            }
        }

        #endregion

        #region Request Build Message Properties

        /// <summary>
        /// Request strings here are a base key, a _Menu key, a title key and a fetch progress key,
        /// each read separately.
        /// </summary>
        public static string RequestBuild
        {
            get
            {
                return BuildUIResources.RequestBuild;
            }
        }

        /// <summary>
        /// The _Menu partner of RequestBuild.
        /// </summary>
        public static string RequestBuild_Menu
        {
            get
            {
                return BuildUIResources.RequestBuild_Menu;
            }
        }

        /// <summary>
        /// Title key, distinct from the base RequestBuild text.
        /// </summary>
        public static string RequestBuildTitle
        {
            get
            {
                return BuildUIResources.RequestBuildTitle;
            }
        }

        /// <summary>
        /// Reads FetchingBuildDef, separate from FetchingBuildData.
        /// </summary>
        public static string FetchingBuildDef
        {
            get
            {
                return BuildUIResources.FetchingBuildDef;
            }
        }

        #endregion

        #region Open Repository Workspace and Open Build Snapshot Message Properties

        /// <summary>
        /// Base key for opening a repository workspace.
        /// </summary>
        public static string OpenRepoWorkspace
        {
            get
            {
                return BuildUIResources.OpenRepoWorkspace;
            }
        }

        /// <summary>
        /// The _Menu partner of OpenRepoWorkspace.
        /// </summary>
        public static string OpenRepoWorkspace_Menu
        {
            get
            {
                return BuildUIResources.OpenRepoWorkspace_Menu;
            }
        }

        /// <summary>
        /// Base key for opening a build snapshot.
        /// </summary>
        public static string OpenBuildSnapshot
        {
            get
            {
                return BuildUIResources.OpenBuildSnapshot;
            }
        }

        /// <summary>
        /// The _Menu partner of OpenBuildSnapshot.
        /// </summary>
        public static string OpenBuildSnapshot_Menu
        {
            get
            {
                return BuildUIResources.OpenBuildSnapshot_Menu;
            }
        }

        /// <summary>
        /// General workspace-open error text; the not-found case has its own set of keys below.
        /// </summary>
        public static string ErrorOpeningWorkspace
        {
            get
            {
                return BuildUIResources.ErrorOpeningWorkspace;
            }
        }

        /// <summary>
        /// WorkspaceNotFound comes with three related keys: a message id, a user action and a user
        /// explanation.
        /// </summary>
        public static string WorkspaceNotFound
        {
            get
            {
                return BuildUIResources.WorkspaceNotFound;
            }
        }

        /// <summary>
        /// The message id is read as a string like every other key here.
        /// </summary>
        public static string WorkspaceNotFound_MessageId
        {
            get
            {
                return BuildUIResources.WorkspaceNotFound_MessageId;
            }
        }

        /// <summary>
        /// User-action key of the not-found set.
        /// </summary>
        public static string WorkspaceNotFound_UserAction
        {
            get
            {
                return BuildUIResources.WorkspaceNotFound_UserAction;
            }
        }

        /// <summary>
        /// User-explanation key of the not-found set.
        /// </summary>
        public static string WorkspaceNotFound_UserExplanation
        {
            get
            {
                return BuildUIResources.WorkspaceNotFound_UserExplanation;
            }
        }

        /// <summary>
        /// The property is spelled NoWorksapceAttached; the key read is NoWorkspaceAttached.
        /// </summary>
        public static string NoWorksapceAttached
        {
            get
            {
                return BuildUIResources.NoWorkspaceAttached;
            }
        }

        /// <summary>
        /// Snapshot-open error text, the counterpart of ErrorOpeningWorkspace.
        /// </summary>
        public static string ErrorOpeningSnapshot
        {
            get
            {
                return BuildUIResources.ErrorOpeningSnapshot;
            }
        }

        /// <summary>
        /// Snapshot counterpart of NoWorksapceAttached.
        /// </summary>
        public static string NoSnapshotAttached
        {
            get
            {
                return BuildUIResources.NoSnapshotAttached;
            }
        }

        #endregion

        #region Show Builds Exception Properties

        /// <summary>
        /// These properties keep the upper-case names of their keys, unlike the rest of the class.
        /// </summary>
        public static string ENGINES_NOT_PROCESSING
        {
            get
            {
                return BuildUIResources.ENGINES_NOT_PROCESSING;
            }
        }

        /// <summary>
        /// Reads REQUEST_ALREADY_IN_QUEUE unchanged.
        /// </summary>
        public static string REQUEST_ALREADY_IN_QUEUE
        {
            get
            {
                return BuildUIResources.REQUEST_ALREADY_IN_QUEUE;
            }
        }

        /// <summary>
        /// Reads BUILD_ALREADY_IN_PROGRESS unchanged.
        /// </summary>
        public static string BUILD_ALREADY_IN_PROGRESS
        {
            get
            {
                return BuildUIResources.BUILD_ALREADY_IN_PROGRESS;
            }
        }

        /// <summary>
        /// Reads NO_SUPPORTING_ENGINES, a separate key from NO_ENGINES_SUPPORT_REQUESTS.
        /// </summary>
        public static string NO_SUPPORTING_ENGINES
        {
            get
            {
                return BuildUIResources.NO_SUPPORTING_ENGINES;
            }
        }

        /// <summary>
        /// Reads NO_ENGINES_SUPPORT_REQUESTS unchanged.
        /// </summary>
        public static string NO_ENGINES_SUPPORT_REQUESTS
        {
            get
            {
                return BuildUIResources.NO_ENGINES_SUPPORT_REQUESTS;
            }
        }

        /// <summary>
        /// Reads CannotCompareBuildsNoWorkspace; it sits with the exception strings although it
        /// concerns comparing.
        /// </summary>
        public static string CannotCompareBuildsNoWorkspace
        {
            get
            {
                return BuildUIResources.CannotCompareBuildsNoWorkspace;
            }
        }

        /// <summary>
        /// Reads CannotCreateNewStreamFromBuild, distinct from the ErrorCreatingStream text.
        /// </summary>
        public static string CannotCreateNewStreamFromBuild
        {
            get
            {
                return BuildUIResources.CannotCreateNewStreamFromBuild;
            }
        }

        /// <summary>
        /// Reads CannotCreateNewWorkspaceFromBuild, distinct from the ErrorCreatingWorkspace text.
        /// </summary>
        public static string CannotCreateNewWorkspaceFromBuild
        {
            get
            {
                return BuildUIResources.CannotCreateNewWorkspaceFromBuild;
            }
        }

        #endregion

        /// <summary>
        /// Sits outside every region and reads Unlabeled.
        /// </summary>
        public static string Unlabeled
        {
            get
            {
                return BuildUIResources.Unlabeled;
            }
        }
    }
}
