/*
 * Collects string constants that name work item commands and context menu actions. They cover
 * explorer query actions, creating, opening and copying work items, read-state marking, feed
 * subscriptions, starting and stopping current work, links-tab actions, and a few editor and
 * wrapper actions. The values serve as command identifiers compared as plain strings.
 */
using System.Windows;
using com.ibm.team.workitem.ui;
using com.ibm.team.workitem.ui.explorer;
using com.ibm.team.workitem.ui.workitemhistory.currentwork;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.commands
{
    /// <summary>
    /// Code that matches these names as strings must use the values, which often differ from the
    /// constant names. For example, WorkItemFolder_CREATE_WORKITEM_CONTEXTMENU_NAME holds
    /// "CreateWorkItem", and Editor_FindPotentialDuplicates holds "FindDuplicates".
    /// </summary>
    public class WorkItemCommandNameConstants
    {
        /// <summary>
        /// Query actions for the explorer: create, open in editor, edit, delete, run, rerun and
        /// cancel.
        /// </summary>
        public const string WorkItemExplorer_NEW_QUERY_ACTION_NAME = "NewQuery";
        public const string WorkItemExplorer_Open_QUERY_IN_EDITOR = "OpenQueryInEditor";//Task 240138
        public const string WorkItemExplorer_EDIT_QUERY_ACTION_NAME = "EditQuery";
        public const string WorkItemExplorer_DELETE_QUERY_ACTION_NAME = "DeleteQuery";
        public const string WorkItemExplorer_RUN_ACTION_NAME = "RunQuery";
        public const string WorkItemExplorer_RERUN_ACTION_NAME = "RerunQuery";
        public const string WorkItemExplorer_CANCEL_QUERY_ACTION_NAME = "CancelQuery";
        public const string WorkItemFolder_SHOW_WORKITEM_ACTION_NAME = "ShowWorkItems";
        /// <summary>
        /// Next and previous form a pair for stepping through work items in the explorer.
        /// </summary>
        public const string WorkItemExplorer_SHOW_NEXT_ACTION_NAME = "ShowNextWorkItem";
        public const string WorkItemExplorer_SHOW_PREV_ACTION_NAME = "ShowPrevWorkItem";
        public const string WorkItemFolder_CREATE_WORKITEM_CONTEXTMENU_NAME = "CreateWorkItem";
        public const string WorkItemFolder_CREATE_WORKITEMFROMTEMPLATE_ACTION_NAME = "CreateWorkItemFromTemplate";//RFE 159704
        public const string WorkItemFolder_CREATE_WORKITEM_IN_BROWSER_CONTEXTMENU_NAME = "CreateWorkItemInWebBrowser";
        public const string WorkItemExplorer_OPEN_WORKITEM_CONTEXTMENU_NAME = "OpenWorkItem";
        /// <summary>
        /// The value is spelled "OpenWorkIteminEditor" with a lowercase "in", and string
        /// comparisons are case-sensitive unless told otherwise.
        /// </summary>
        public const string WorkItemExplorer_OPEN_WORKITEM_EDITOR_CONTEXTMENU_NAME = "OpenWorkIteminEditor";
        public const string WorkItemExplorer_OPEN_WORKITEM_TESTMODE_CONTEXTMENU_NAME = "OpenWorkItemTestMode";
      
        public const string WorkItemExplorer_QUICK_EDIT_ACTION_NAME = "QuickEdit";
        public const string WorkItemExplorer_COPY_WEBURL_WORKITEM_CONTEXTMENU_NAME = "CopyWorkItemWebURL";
        public const string WorkItemExplorer_COPY_ID_SUMMARY_WORKITEM_CONTEXTMENU_NAME = "CopyWorkItemIDSummary";//RFE Improvement 200808                        
        public const string WorkItemExplorer_MARK_AS_READ_WORKITEM_CONTEXTMENU_NAME = "MarkAsRead";
        public const string WorkItemFolder_REFRESH_CONTEXTMENU_NAME = "RefreshQueries";
        /// <summary>
        /// The value "MarkAsUnRead" has a capital R, unlike "MarkAsRead" above, and that matters
        /// for case-sensitive matching.
        /// </summary>
        public const string WorkItemExplorer_MARK_AS_UNREAD_WORKITEM_CONTEXTMENU_NAME = "MarkAsUnRead";                       
        public const string SubscribeToQueryFeed_CONTEXTMENU_NAME = "SubscribeToQueryFeed";
        public const string SubscribeToQueryPicker_CONTEXTMENU_NAME = "SubscribeToQueryPicker";
        /// <summary>
        /// The start and stop names come as a pair for the current-work actions.
        /// </summary>
        public const string CurrentWorkItem_START_WORKING = "StartCurrentWork";
        public const string CurrentWorkItem_STOP_WORKING = "StopCurrentWork";
        /// <summary>
        /// Names a columns menu rather than a single action.
        /// </summary>
        public const string WorkItemExplorer_COLUMNS_MENU_NAME = "ColumnsMenu";

        /// <summary>
        /// Links-tab actions; the related, related-artifacts and remove-links values match the
        /// command names in CommonWorkItemCommands.
        /// </summary>
        public const string EditorLinksTab_Add_Related = "AddRelated";
        public const string EditorLinksTab_Make_Duplicate = "MakeDuplicate";
        /// <summary>
        /// The link actions come in opposite pairs: MakeDuplicate/AddDuplicatedBy,
        /// AddBlocks/AddDepends, SetParent/AddChildren, and AddResolves/AddResolvedBy.
        /// </summary>
        public const string EditorLinksTab_Add_Duplicated = "AddDuplicatedBy";
        public const string EditorLinksTab_Add_Related_Artifacts = "AddRelatedArtifacts";
        public const string EditorLinksTab_Add_Blocks = "AddBlocks";
        public const string EditorLinksTab_Add_Depends = "AddDepends";
        public const string EditorLinksTab_Set_Parent = "SetParent";
        public const string EditorLinksTab_Add_Children = "AddChildren";
        public const string EditorLinksTab_Add_Resolves = "AddResolves";
        public const string EditorLinksTab_Add_ResolvedBy = "AddResolvedBy";
        /// <summary>
        /// The value starts with a lowercase letter, unlike the other links-tab names, so it must
        /// be matched exactly.
        /// </summary>
        public const string EditorLinksTab_RemoveLinks = "removeLinksTreeItem";
        /// <summary>
        /// The two export names differ only in the format suffix, CSV or HTML.
        /// </summary>
        public const string EditorLinksTab_ExportAsCSV = "ExportAsCSV";
        public const string EditorLinksTab_ExportAsHTML = "ExportAsHTML";

        /// <summary>
        /// The wrapper and editor entries follow the same pattern: the prefix groups the constant,
        /// while the value stays a bare action name.
        /// </summary>
        public const string Wrapper_ShowWorkItemInPlan = "ShowWorkItemInPlan";

        public const string Editor_CreateWorkItemCopy = "CreateWorkItemCopy";
        public const string Editor_FindPotentialDuplicates = "FindDuplicates";
    }
}
