using System.Windows.Input;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.commands
{
	/// <summary>
	/// Commands relevant for workitem editors, explorers &amp; pickers.
	/// </summary>
	public class WorkItemCommands
	{

		/// <summary> Command used for creating a query/query folder in the explorer. </summary>
		private static readonly RoutedUICommand createQuery = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_NEW_QUERY_ACTION_TOOLTIP, "NewQuery", typeof(WorkItemCommands));

		/// <summary> Command used for opening a query as a Local File Copy in the Editor explorer. </summary>
		private static readonly RoutedUICommand openQueryInEditor = 
			new RoutedUICommand("Open Query In Editor", "OpenQueryInEditor", typeof(WorkItemCommands));

		/// <summary> Command used for editing a query in the explorer. </summary>
		private static readonly RoutedUICommand editQuery = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_EDIT_QUERY_ACTION_TOOLTIP, "EditQuery", typeof(WorkItemCommands));

		/// <summary> Command used for deleting a query in the explorer. </summary>
		private static readonly RoutedUICommand deleteQuery = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemFolder_Delete_QUERY_Menu, "DeleteQuery", typeof(WorkItemCommands));

		/// <summary> Command used for running a query in the explorer. </summary>
		private static readonly RoutedUICommand runQuery = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_RUN_QUERY_ACTION_TOOLTIP, "RunQuery", typeof(WorkItemCommands));

		/// <summary> Command used for re-running a query in the explorer. </summary>
		private static readonly RoutedUICommand refreshQuery = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_RERUN_QUERY_ACTION_TOOLTIP, "RerunQuery", typeof(WorkItemCommands));

		/// <summary> Command used for canceling a running query in the explorer. </summary>
		private static readonly RoutedUICommand cancelQuery = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_CANCEL_QUERY_ACTION_TOOLTIP, "CancelQuery", typeof(WorkItemCommands));

		/// <summary> Command used for subscribing to a query feed in the explorer. </summary>
		private static readonly RoutedUICommand subscribeToQueryFeed = 
			new RoutedUICommand(WorkItemUILibraryResources.SubscribeToQueryFeedTitle, "SubscribeToQueryFeed", typeof(WorkItemCommands));

		/// <summary> Command used for subscribing to a query feed when no explorer is active. </summary>
		private static readonly RoutedUICommand subscribeToQueryPicker = 
			new RoutedUICommand(WorkItemUILibraryResources.SubscribeToQueryFeedTitle, "SubscribeToQueryPicker", typeof(WorkItemCommands));

		/// <summary> Command used for showing a work item in the explorer. </summary>
		private static readonly RoutedUICommand showWorkItems = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_SHOW_WORKITEM_ContextMenu, "ShowWorkItems", typeof(WorkItemCommands));

		/// <summary> Command used for showing the next work item in the explorer. </summary>
		private static readonly RoutedUICommand showNextWorkItem = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_SHOW_NEXT_ACTION_TOOLTIP, "ShowNextWorkItem", typeof(WorkItemCommands));

		/// <summary> Command used for showing the previous work item in the explorer. </summary>
		private static readonly RoutedUICommand showPrevWorkItem = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_SHOW_PREV_ACTION_TOOLTIP, "ShowPrevWorkItem", typeof(WorkItemCommands));

		/// <summary> Command used for creating a work item (in a browser) in the explorer. </summary>
		private static readonly RoutedUICommand createWorkItem = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_CREATE_WORKITEM_ACTION_TOOLTIP, "CreateWorkItemInWebBrowser", typeof(WorkItemCommands));

		/// <summary> Command used for opening a work item as a Read only web editor in the explorer. </summary>
		private static readonly RoutedUICommand openWorkItem = 
			new RoutedUICommand(WorkItemUILibraryResources.Open_in_Web_UI_Menu, "OpenWorkItem", typeof(WorkItemCommands));

		/// <summary> Command used for (eventually) opening the Quick Edit dialog (in the explorer). </summary>
		private static readonly RoutedUICommand quickEditWorkItem = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_QUICK_EDIT_ACTION_TOOLTIP, "QuickEdit", typeof(WorkItemCommands));

		/// <summary> Command used for creating a work item (in an eventual editor) in the explorer. </summary>
		private static readonly RoutedUICommand createWorkIteminEditor = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_CREATE_WORKITEM_ACTION_TOOLTIP, "CreateWorkItem", typeof(WorkItemCommands));

		/// <summary> Command used for creating a work item with content of a given template. </summary>
		private static readonly RoutedUICommand createWorkItemfromTemplate = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemTemplate_CreateWorkItem_Menu, "CreateWorkItemFromTemplate", typeof(WorkItemCommands));

		/// <summary> Command used for opening a work item as an editor in a tab in the PM client window </summary>
		private static readonly RoutedUICommand openWorkIteminEditor = 
			new RoutedUICommand(WorkItemUILibraryResources.OpenWorkItem_Menu, "OpenWorkIteminEditor", typeof(WorkItemCommands));

		/// <summary> Command used for copying the Web URL of a work item </summary>
		private static readonly RoutedUICommand copyWebURL = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_COPY_WEBURL_WORKITEM_MENU, "CopyWorkItemWebURL", typeof(WorkItemCommands));

		/// <summary> Command used for copying the Id: summary of a work item </summary>
		private static readonly RoutedUICommand copyIDSummary = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_COPY_ID_SUMMARY_WORKITEM_MENUTMENU, "CopyWorkItemIDSummary", typeof(WorkItemCommands));

		/// <summary> Command used for marking a work item as read in the explorer. </summary>
		private static readonly RoutedUICommand markAsRead = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_MARK_AS_READ_WORKITEM_CONTEXTMENU, "MarkAsRead", typeof(WorkItemCommands));

		/// <summary> Command used for marking a work item as un-read in the explorer. </summary>
		private static readonly RoutedUICommand markAsUnRead = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_MARK_AS_UNREAD_WORKITEM_CONTEXTMENU, "MarkAsUnRead", typeof(WorkItemCommands));

		/// <summary> Command used for finding work items that are potential duplicates in the explorer. </summary>
		private static readonly RoutedUICommand findPotentialDuplicates = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_FIND_DUPLICATES_WORKITEM_CONTEXTMENU, "FindDuplicates", typeof(WorkItemCommands));

		/// <summary> Command used for performing a refresh of work item tree item in the explorer. </summary>
		private static readonly RoutedUICommand refreshWorkItemTreeItem = 
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemFolder_REFRESH_CONTEXTMENU, "RefreshQueries", typeof(WorkItemCommands));

		/// <summary> Command used for (un)showing a particular columns in the explorer. </summary>
		private static readonly RoutedUICommand columnsMenu =
			new RoutedUICommand(WorkItemUILibraryResources.WorkItemExplorer_COLUMNS_MENU, "ColumnsMenu", typeof(WorkItemCommands));
         		
		/// <summary> Command used for marking a work item as the current task in the explorer. </summary>
		private static readonly RoutedUICommand startCurrentWork = 
			new RoutedUICommand(WorkItemUILibraryResources.CurrentWorkItem_SetCurrent, "StartCurrentWork", typeof(WorkItemCommands));

		/// <summary> Command used for performing for removing the current task from being the work item in the explorer. </summary>
		private static readonly RoutedUICommand stopCurrentWork =
			new RoutedUICommand(WorkItemUILibraryResources.CurrentWorkItem_RemoveCurrent, "StopCurrentWork", typeof(WorkItemCommands));

		// Links Context Menu

		/// <summary> Command used for adding a blocks link on the workitem in the links (context) menu </summary>
		private static readonly RoutedUICommand addBlocks = 
			new RoutedUICommand(WorkItemUILibraryResources.EditorLinksTab_AddBlocks, "AddBlocks", typeof(WorkItemCommands));

		/// <summary> Command used for adding a dependentOn link on the workitem in the links (context) menu </summary>
		private static readonly RoutedUICommand addDependsOn = 
			new RoutedUICommand(WorkItemUILibraryResources.EditorLinksTab_AddDepends, "AddDepends", typeof(WorkItemCommands));

		/// <summary> Command used for adding a duplicateOf link on the workitem in the links (context) menu </summary>
		private static readonly RoutedUICommand makeDuplicateOf = 
			new RoutedUICommand(WorkItemUILibraryResources.EditorLinksTab_MakeDuplicate, "MakeDuplicate", typeof(WorkItemCommands));

		/// <summary> Command used for adding a duplicatedBy link on the workitem in the links (context) menu </summary>
		private static readonly RoutedUICommand addDuplicatedBy = 
			new RoutedUICommand(WorkItemUILibraryResources.EditorLinksTab_AddDuplicatedBy, "AddDuplicatedBy", typeof(WorkItemCommands));

		/// <summary> Command used for adding a childre link on the workitem in the links (context) menu </summary>
		private static readonly RoutedUICommand addChildren = 
			new RoutedUICommand(WorkItemUILibraryResources.EditorLinksTab_AddChildren, "AddChildren", typeof(WorkItemCommands));

		/// <summary> Command used for adding a Parent link on the workitem in the links (context) menu </summary>
		private static readonly RoutedUICommand addParent = 
			new RoutedUICommand(WorkItemUILibraryResources.EditorLinksTab_SetParent, "SetParent", typeof(WorkItemCommands));

		/// <summary> Command used for adding a Resolves link on the workitem in the links (context) menu </summary>
		private static readonly RoutedUICommand addResolves = 
			new RoutedUICommand(WorkItemUILibraryResources.EditorLinksTab_AddResolves, "AddResolves", typeof(WorkItemCommands));

		/// <summary> Command used for adding a ResolvedBy link on the workitem in the links (context) menu </summary>
		private static readonly RoutedUICommand addResolvedBy = 
			new RoutedUICommand(WorkItemUILibraryResources.EditorLinksTab_AddResolvedBy, "AddResolvedBy", typeof(WorkItemCommands));

		/// <summary> Command slot for adding a SVNRevisions link on the workitem in the links (context) menu </summary>
		private static readonly RoutedUICommand addSVNRevisions;

		/// <summary> Command to export the selected data to a CSV file </summary>
		private static readonly RoutedUICommand exportAsCSV =
			new RoutedUICommand(WorkItemUILibraryResources.ExportWorkItemsAsCSV, "ExportAsCSV", typeof(WorkItemCommands));

		/// <summary> Command to export the selected data to an HTML file </summary>
		private static readonly RoutedUICommand exportAsHTML =
			new RoutedUICommand(WorkItemUILibraryResources.ExportWorkItemsAsHTML, "ExportAsHTML", typeof(WorkItemCommands));

		/// <summary> Command to show this work item in the plan explorer.</summary>
		private static readonly RoutedUICommand showWorkItemInPlan = 
			new RoutedUICommand(WorkItemUILibraryResources.Plan_ShowWorkItem_Menu, "ShowWorkItemInPlan", typeof(WorkItemCommands));

		/// <summary> Command to duplicate the selected work item </summary>
		private static readonly RoutedUICommand createWorkItemCopy =
			new RoutedUICommand(WorkItemUILibraryResources.DuplicateWorkItem_ContextMenu, "CreateWorkItemCopy", typeof(WorkItemCommands));
		
		#region Properties

		/// <summary> Command for creating a query in the explorer </summary>
		public static RoutedUICommand CreateQuery
		{
			// Bound by WPF command bindings and menus; the text shown comes from
			// WorkItemUILibraryResources, while "NewQuery" is the command's Name.
			get { return createQuery; }
		}

		/// <summary> Command for opening a query in the editor </summary>
		public static RoutedUICommand OpenQueryInEditor
		{
			// Unlike the other commands, this one's text is a literal string, so it is not
			// localized through the resources.
			get { return openQueryInEditor; }
		}

		/// <summary> Command for editing a query in the explorer </summary>
		public static RoutedUICommand EditQuery
		{
			get { return editQuery; }
		}

		/// <summary> Command for deleting a query in the explorer </summary>
		public static RoutedUICommand DeleteQuery
		{
			get { return deleteQuery; }
		}
       
		/// <summary> Command for running a query in the explorer </summary>
		public static RoutedUICommand RunQuery
		{
			get { return runQuery; }
		}

		/// <summary> Command for re-running a query in the explorer </summary>
		public static RoutedUICommand RefreshQuery
		{
			// The command's Name is "RerunQuery" although the property is RefreshQuery; go by Name
			// where the command is looked up as a string.
			get { return refreshQuery; }
		}

		/// <summary> Command for canceling a running query in the explorer </summary>
		public static RoutedUICommand CancelQuery
		{
			get { return cancelQuery; }
		}

		/// <summary> Command for showing a work item in the explorer </summary>
		public static RoutedUICommand ShowWorkItems
		{
			// Same static instance every time, so bindings and sources that compare commands by
			// reference agree.
			get { return showWorkItems; }
		}

		/// <summary> Command for showing the next work item in the explorer </summary>
		public static RoutedUICommand ShowNextWorkItem
		{
			get { return showNextWorkItem; }
		}

		/// <summary> Command for showing the previous work item in the explorer </summary>
		public static RoutedUICommand ShowPrevWorkItem
		{
			get { return showPrevWorkItem; }
		}

		/// <summary> Command for creating a work item (in the web client) in the explorer </summary>
		public static RoutedUICommand CreateWorkItem
		{
			// The CreateWorkItem command's Name is "CreateWorkItemInWebBrowser", while
			// CreateWorkIteminEditor uses the Name "CreateWorkItem"; the two share the same
			// tooltip text.
			get { return createWorkItem; }
		}

		/// <summary> Command for creating a work item (in the explorer's Editor Explorer) </summary>
		public static RoutedUICommand CreateWorkIteminEditor
		{
			// The Name "CreateWorkItem" belongs to this command, not to the property called
			// CreateWorkItem.
			get { return createWorkIteminEditor; }
		}

		/// <summary> Command for creating a work item with content of a given template. </summary>		
		public static RoutedUICommand CreateWorkItemfromTemplate
		{
			get { return createWorkItemfromTemplate; }
		}
		/// <summary> Command for opening a work item as an Editor in the PM Client window </summary>		
		public static RoutedUICommand OpenWorkIteminEditor
		{
			get { return openWorkIteminEditor; }
		}

		/// <summary> Command for opening a work item as a Read Only editor in the explorer </summary>
		public static RoutedUICommand OpenWorkItem
		{
			// The Name "OpenWorkItem" is used here; the editor variant is "OpenWorkIteminEditor".
			get { return openWorkItem; }
		}

		/// <summary> Command for copy a work item Web URL </summary>		
		public static RoutedUICommand CopyWebURL
		{
			get { return copyWebURL; }
		}

		/// <summary> Command for copy a work item Id: Summary </summary>		
		public static RoutedUICommand CopyIDSummary
		{
			get { return copyIDSummary; }
		}

        /// <summary> Command for mark a work item as read </summary>		
		public static RoutedUICommand MarkAsRead
		{
			get { return markAsRead; }
		}

		/// <summary> Command for refreshing a work item tree item in the explorer </summary>
		public static RoutedUICommand RefreshWorkItemTreeItem
		{
			// The command's Name is "RefreshQueries", not a work-item name.
			get { return refreshWorkItemTreeItem; }
		}

		/// <summary> Command for opening the quick edit dialog in the explorer </summary>
		public static RoutedUICommand QuickEditWorkItem
		{
			// The command's Name is "QuickEdit".
			get { return quickEditWorkItem; }
		}

        /// <summary> Command for toggling the visibility of an columns in the explorer </summary>
		public static RoutedUICommand ColumnsMenu
		{
			get { return columnsMenu; }
		}

        /// <summary> Command for mark a work item as un-read in the explorer </summary>		
		public static RoutedUICommand MarkAsUnRead
		{
			get { return markAsUnRead; }
		}

		/// <summary> Command for finding work items that are potential duplicates in the explorer </summary>		
		public static RoutedUICommand FindPotentialDuplicates
		{
			// The command's Name is "FindDuplicates".
			get { return findPotentialDuplicates; }
		}  
		
		/// <summary> Command for subscribe to query feed </summary>
		public static RoutedUICommand SubscribeToQueryFeed
		{
			// This and SubscribeToQueryFeedDialog show the same text but are separate commands, so
			// each can be handled on its own.
			get { return subscribeToQueryFeed; }
		}

		/// <summary> Command for subscribe to query feed, when no explorer is active </summary>
		public static RoutedUICommand SubscribeToQueryFeedDialog
		{
			// The property name differs from the field it returns, subscribeToQueryPicker, and
			// from its Name, "SubscribeToQueryPicker".
			get { return subscribeToQueryPicker; }
		}   

        /// <summary> Command for marking as workitem as the current work in the explorer </summary>		
		public static RoutedUICommand StartCurrentWork
		{
			get { return startCurrentWork; }
		}

        /// <summary> Command for removing the current work item from being the current work in the explorer </summary>
		public static RoutedUICommand StopCurrentWork
		{
			get { return stopCurrentWork; }
		}

		/// <summary> Command used for adding block link on the workitem in the links (context) menu </summary>		
		public static RoutedUICommand AddBlocks
		{
			get { return addBlocks; }
		}

		/// <summary> Command used for adding dependentOn link on the workitem in the links (context) menu </summary>		
		public static RoutedUICommand AddDependsOn
		{
			// The command's Name is "AddDepends".
			get { return addDependsOn; }
		}

		/// <summary> Command used for adding duplicateOf link on the workitem in the links (context) menu </summary>		
		public static RoutedUICommand MakeDuplicateOf
		{
			// The command's Name is "MakeDuplicate".
			get { return makeDuplicateOf; }
		}

		/// <summary> Command used for adding duplicatedBy link on the workitem in the links (context) menu </summary>		
		public static RoutedUICommand AddDuplicatedBy
		{
			get { return addDuplicatedBy; }
		}

		/// <summary> Command used for adding parent link on the workitem in the links (context) menu </summary>		
		public static RoutedUICommand AddParent
		{
			// The command's Name is "SetParent", not "AddParent".
			get { return addParent; }
		}

		/// <summary> Command used for adding children link on the workitem in the links (context) menu </summary>		
		public static RoutedUICommand AddChildren
		{
			get { return addChildren; }
		}

		/// <summary> Command used for adding resolves link on the workitem in the links (context) menu </summary>		
		public static RoutedUICommand AddResolves
		{
			get { return addResolves; }
		}

		/// <summary> Command used for adding resolved by link on the workitem in the links (context) menu </summary>		
		public static RoutedUICommand AddResolvedBy
		{
			get { return addResolvedBy; }
		}

		/// <summary> Command for export data to CSV file </summary> 
		public static RoutedUICommand ExportAsCSV
		{
			get { return exportAsCSV; }
		}

		/// <summary> Command for export data to HTML file </summary> 
		public static RoutedUICommand ExportAsHTML
		{
			get { return exportAsHTML; }
		}

		/// <summary> Command for show the work item in the plans explorer </summary> 
		public static RoutedUICommand ShowWorkItemInPlan
		{
			get { return showWorkItemInPlan; }
		}

		/// <summary> Command for creating a duplicate of the selected work item </summary> 
		public static RoutedUICommand CreateWorkItemCopy
		{
			// The command's Name is "CreateWorkItemCopy"; its text comes from the
			// duplicate-work-item menu resource.
			get { return createWorkItemCopy; }
		}

		#endregion

	}
}
