/*
 * Exposes the work item UI library's resource strings as read-only static properties, each getter
 * returning one entry of WorkItemUILibraryResources unchanged. There is no state, no caching and
 * no order of calls to respect: any property can be read at any time. Almost every property has
 * the same name as the entry it returns. The one exception is LocateChangesetEditorButtonRemove,
 * which reads a differently named entry.
 */
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.utils
{
    /// <summary>
    /// Static pass-through to the work item UI strings, for the other components (the resource
    /// class is internal). Each getter reads the resource on every access, so the current UI
    /// culture applies.
    /// </summary>
    public class WorkItemUIResourceUtil
    {
        /// <summary>
        /// Each property has only a getter, so callers can read the text but never replace it. The
        /// value is whatever the resource entry holds, passed through with no null check, trimming
        /// or formatting.
        /// </summary>
        public static string AssociateWorkItemMsg
        {
            get
            {
                // The entry is referenced by its member name, so renaming or removing it in the
                // resource class stops this line from compiling. The property name here must then
                // be kept or changed on purpose, since callers bind to it.
                return WorkItemUILibraryResources.AssociateWorkItemMsg;
            }
        }

        public static string AssociateWorkItem_Menu
        {
            get
            {
                return WorkItemUILibraryResources.AssociateWorkItem_Menu;
            }
        }

        public static string ComputingChildren
        {
            get
            {
                return WorkItemUILibraryResources.ComputingChildren;
            }
        }

        public static string CurrentWorkItem_RemoveCurrent_Menu
        {
            get
            {
                return WorkItemUILibraryResources.CurrentWorkItem_RemoveCurrent_Menu;
            }
        }

        public static string CurrentWorkItem_SetCurrent_Menu
        {
            get
            {
                return WorkItemUILibraryResources.CurrentWorkItem_SetCurrent_Menu;
            }
        }

        /// <summary>
        /// The DeliverAndResolveWizardPage1 and DeliverAndResolveWizardPage2 properties that follow
        /// are kept in the same order as their resource names, grouped by that prefix. Adding a new
        /// string of the group means adding a matching resource entry first and then a getter here.
        /// </summary>
        public static string DeliverAndResolveWizardPage1_PannelName
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage1_PannelName;
            }
        }

        public static string DeliverAndResolveWizardPage1_PannelSummary
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage1_PannelSummary;
            }
        }

        public static string DeliverAndResolveWizardPage1_RadioButton_CreateNew
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage1_RadioButton_CreateNew;
            }
        }

        public static string DeliverAndResolveWizardPage1_RadioButton_SelectExisting
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage1_RadioButton_SelectExisting;
            }
        }

        /// <summary>
        /// The spelling of these names ("Pannel" and the others) is shared with the resource
        /// entries. Correcting it on one side only breaks the build.
        /// </summary>
        public static string DeliverAndResolveWizardPage2_Button_AddReviewer
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage2_Button_AddReviewer;
            }
        }

        public static string DeliverAndResolveWizardPage2_Button_RemoveReviewer
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage2_Button_RemoveReviewer;
            }
        }

        public static string DeliverAndResolveWizardPage2_CheckBox_ResolveWorkItems
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage2_CheckBox_ResolveWorkItems;
            }
        }

        public static string DeliverAndResolveWizardPage2_GroupBox_Review
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage2_GroupBox_Review;
            }
        }

        public static string DeliverAndResolveWizardPage2_PannelName
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage2_PannelName;
            }
        }

        public static string DeliverAndResolveWizardPage2_PannelSummary
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage2_PannelSummary;
            }
        }

        public static string DeliverAndResolveWizardPage2_TextBlock_AddComment
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage2_TextBlock_AddComment;
            }
        }

        public static string DeliverAndResolveWizardPage2_TextBlock_ReviewMessage
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage2_TextBlock_ReviewMessage;
            }
        }

        public static string DeliverAndResolveWizardPage2_TextBlock_ReviewSubject
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage2_TextBlock_ReviewSubject;
            }
        }

        public static string DeliverAndResolveWizardPage2_TextBox_ReviewSubject
        {
            get
            {
                return WorkItemUILibraryResources.DeliverAndResolveWizardPage2_TextBox_ReviewSubject;
            }
        }

        /// <summary>
        /// The error and status texts from here on are returned as stored. Whether they carry
        /// placeholders to fill in is decided by the resource text and the caller, not by this
        /// getter.
        /// </summary>
        public static string ERROR_WorkItemCreationFailed
        {
            get
            {
                return WorkItemUILibraryResources.ERROR_WorkItemCreationFailed;
            }
        }

        public static string ErrorAssociateWorkItem
        {
            get
            {
                return WorkItemUILibraryResources.ErrorAssociateWorkItem;
            }
        }

        public static string ErrorFetchingWorkItems
        {
            get
            {
                return WorkItemUILibraryResources.ErrorFetchingWorkItems;
            }
        }

        public static string ErrorOpenWorkItem
        {
            get
            {
                return WorkItemUILibraryResources.ErrorOpenWorkItem;
            }
        }

        /// <summary>
        /// The name is spelled "Lighweight" both here and in the resource class. Both sides must
        /// match for the return statement to compile.
        /// </summary>
        public static string LighweightWorkItemCreator_CONTEXT_PROJECTAREA_NULL
        {
            get
            {
                return WorkItemUILibraryResources.LighweightWorkItemCreator_CONTEXT_PROJECTAREA_NULL;
            }
        }

        public static string LocateChangeSet_ContextMenu
        {
            get
            {
                return WorkItemUILibraryResources.LocateChangeSet_ContextMenu;
            }
        }

        public static string LocateChangesetEditorButtonRefresh
        {
            get
            {
                return WorkItemUILibraryResources.LocateChangesetEditorButtonRefresh;
            }
        }

        /// <summary>
        /// Unlike its neighbours, this property does not read an entry named after itself. It reads
        /// the generic Remove entry.
        /// </summary>
        public static string LocateChangesetEditorButtonRemove
        {
            get
            {
                // Because the text comes from the shared Remove entry, editing that entry changes
                // this button label as well. Giving the button its own text needs a new resource
                // entry and a change to this line.
                return WorkItemUILibraryResources.Remove;
            }
        }

        /// <summary>
        /// Read fresh on each access like the others, so a label bound once keeps the text it got
        /// at that time.
        /// </summary>
        public static string NoWorkItemsToDisplay
        {
            get
            {
                return WorkItemUILibraryResources.NoWorkItemsToDisplay;
            }
        }

        /// <summary>
        /// The menu texts OpenWorkItem_Menu, OpenWorkItems_Menu and QuickEditWorkItem_Menu are
        /// separate entries. Each one can be localized on its own even where the English wording is
        /// similar.
        /// </summary>
        public static string OpenWorkItem_Menu
        {
            get
            {
                return WorkItemUILibraryResources.OpenWorkItem_Menu;
            }
        }

        public static string OpenWorkItems
        {
            get
            {
                return WorkItemUILibraryResources.OpenWorkItems;
            }
        }

        public static string OpenWorkItems_Menu
        {
            get
            {
                return WorkItemUILibraryResources.OpenWorkItems_Menu;
            }
        }

        public static string Open_in_Web_UI_Menu
        {
            get
            {
                return WorkItemUILibraryResources.Open_in_Web_UI_Menu;
            }
        }

        public static string QuickEditWorkItem_Menu
        {
            get
            {
                return WorkItemUILibraryResources.QuickEditWorkItem_Menu;
            }
        }

        public static string SelectWorkItems
        {
            get
            {
                return WorkItemUILibraryResources.SelectWorkItems;
            }
        }

        /// <summary>
        /// The name of this property keeps the casing of its resource entry, including the
        /// upper-case suffix, so it must be written exactly that way when referenced.
        /// </summary>
        public static string SetupWorkItemViewPage_NOT_CONNECTED_TO_PROJECT_AREA
        {
            get
            {
                return WorkItemUILibraryResources.SetupWorkItemViewPage_NOT_CONNECTED_TO_PROJECT_AREA;
            }
        }

        public static string ShowWorkItems
        {
            get
            {
                return WorkItemUILibraryResources.ShowWorkItems;
            }
        }

        /// <summary>
        /// The SubmitForCodeReview properties that follow each map one to one to an entry with the
        /// same prefix. None of them combines or derives text from another entry.
        /// </summary>
        public static string SubmitForCodeReview_ErrorFetchingCodeReviewOption
        {
            get
            {
                return WorkItemUILibraryResources.SubmitForCodeReview_ErrorFetchingCodeReviewOption;
            }
        }

        public static string SubmitForCodeReview_ErrorFetchingTargetStream
        {
            get
            {
                return WorkItemUILibraryResources.SubmitForCodeReview_ErrorFetchingTargetStream;
            }
        }

        public static string SubmitForCodeReview_FetchingCodeReviewOption
        {
            get
            {
                return WorkItemUILibraryResources.SubmitForCodeReview_FetchingCodeReviewOption;
            }
        }

        public static string SubmitForCodeReview_FetchingTargetStream
        {
            get
            {
                return WorkItemUILibraryResources.SubmitForCodeReview_FetchingTargetStream;
            }
        }

        public static string SubmitForCodeReview_GroupName
        {
            get
            {
                return WorkItemUILibraryResources.SubmitForCodeReview_GroupName;
            }
        }

        /// <summary>
        /// Returned as a single string. Any count or stream name that the warning mentions must
        /// come from the resource text itself or from the caller's formatting, since nothing is
        /// inserted here.
        /// </summary>
        public static string SubmitForCodeReview_MultipleTargetStreamsWarning
        {
            get
            {
                return WorkItemUILibraryResources.SubmitForCodeReview_MultipleTargetStreamsWarning;
            }
        }

        public static string SubmitForCodeReview_SelectStreamButton
        {
            get
            {
                return WorkItemUILibraryResources.SubmitForCodeReview_SelectStreamButton;
            }
        }

        public static string SubmitForCodeReview_TargetStreamLabel
        {
            get
            {
                return WorkItemUILibraryResources.SubmitForCodeReview_TargetStreamLabel;
            }
        }

        public static string SubmitForCodeReview_TargetStreamNoneLabel
        {
            get
            {
                return WorkItemUILibraryResources.SubmitForCodeReview_TargetStreamNoneLabel;
            }
        }

        /// <summary>
        /// The SubmitForReviewWizardPage2 group mirrors the DeliverAndResolveWizardPage2 group
        /// above but reads its own entries. Changing the text of one wizard page therefore does not
        /// change the other.
        /// </summary>
        public static string SubmitForReviewWizardPage2_CheckBox_SuspendChangeSets
        {
            get
            {
                return WorkItemUILibraryResources.SubmitForReviewWizardPage2_CheckBox_SuspendChangeSets;
            }
        }

        public static string SubmitForReviewWizardPage2_PannelName
        {
            get
            {
                return WorkItemUILibraryResources.SubmitForReviewWizardPage2_PannelName;
            }
        }

        public static string SubmitForReviewWizardPage2_PannelSummary
        {
            get
            {
                return WorkItemUILibraryResources.SubmitForReviewWizardPage2_PannelSummary;
            }
        }

        public static string SubmitForReviewWizardPage2_TextBox_ReviewSubject
        {
            get
            {
                return WorkItemUILibraryResources.SubmitForReviewWizardPage2_TextBox_ReviewSubject;
            }
        }

        /// <summary>
        /// The format text is handed out unformatted. The getter fills in no values, so any
        /// placeholders it holds are the caller's to supply.
        /// </summary>
        public static string WorkItemDisplayFormat
        {
            get
            {
                return WorkItemUILibraryResources.WorkItemDisplayFormat;
            }
        }

        /// <summary>
        /// The doubled "MENUTMENU" ending and the "MENUU" ending below are part of the entry names.
        /// They must be kept exactly as written to keep resolving.
        /// </summary>
        public static string WorkItemExplorer_COPY_ID_SUMMARY_WORKITEM_MENUTMENU
        {
            get
            {
                return WorkItemUILibraryResources.WorkItemExplorer_COPY_ID_SUMMARY_WORKITEM_MENUTMENU;
            }
        }

        public static string WorkItemExplorer_COPY_WEBURL_WORKITEM_MENUU
        {
            get
            {
                return WorkItemUILibraryResources.WorkItemExplorer_COPY_WEBURL_WORKITEM_MENUU;
            }
        }

        /// <summary>
        /// Like every getter in this class, it performs a plain property read of the resource and
        /// cannot fail on its own beyond what that read does.
        /// </summary>
        public static string WorkItemFolder_REFRESH_CONTEXTMENU
        {
            get
            {
                return WorkItemUILibraryResources.WorkItemFolder_REFRESH_CONTEXTMENU;
            }
        }

        public static string WorkItemHistory
        {
            get
            {
                return WorkItemUILibraryResources.WorkItemHistory;
            }
        }

        /// <summary>
        /// The two build-related titles, WorkItemsAgainstTheBuild and WorkItemsIncludedInBuild, are
        /// distinct entries. Each can be reworded without affecting the other.
        /// </summary>
        public static string WorkItemsAgainstTheBuild
        {
            get
            {
                return WorkItemUILibraryResources.WorkItemsAgainstTheBuild;
            }
        }

        public static string WorkItemsIncludedInBuild
        {
            get
            {
                return WorkItemUILibraryResources.WorkItemsIncludedInBuild;
            }
        }

        public static string WorkItemsIncludedInBuildMsg
        {
            get
            {
                return WorkItemUILibraryResources.WorkItemsIncludedInBuildMsg;
            }
        }

        /// <summary>
        /// This is the last property of the class. New strings are added by appending a getter of
        /// the same shape, returning the entry of the matching name.
        /// </summary>
        public static string WorkItemsReportedInBuildMsg
        {
            get
            {
                return WorkItemUILibraryResources.WorkItemsReportedInBuildMsg;
            }
        }
    }
}
