/*
 * Expands pending-changes tree nodes recursively: the selected nodes when run from the context
 * menu, or every visible node when run from the button. The button path stops at change sets and
 * unresolved nodes and leaves baselines collapsed. A selection expand descends into every node
 * and, for a baseline whose change sets are not yet resolved, fetches them from the server through
 * a blocking operation before marking it expanded. FetchBaseline builds the REST parameters from
 * the workspace and component data found above the baseline, runs ExpandBaseline through an
 * OperationRunner, and merges the returned data back into the tree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.client;



namespace com.ibm.team.filesystem.ui.handlers
{
	/// <summary>
	/// ExpandChildrenHandler is to expand the children of the roots.
	/// </summary>
	public class ExpandChildrenHandler : CommandHandler
	{
		public enum CommandSource
		{
			CONTEXTMENU,
			BUTTON,
			/// <summary>
			/// Toolbar has the same value as BUTTON, so a Toolbar parameter also takes the
			/// whole-tree path.
			/// </summary>
			Toolbar = BUTTON
		}

		private readonly AbstractPendingChangesControl control;

		public ExpandChildrenHandler (AbstractPendingChangesControl parentControl)
		: base (parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ExpandChildrenCommand)
		{
			control = parentControl;
		}

		public override string ActionTitle
		{
			get { return FilesystemUILibraryResources.ExpandChildrenTitle; }
		}

		protected override string ErrorMessage
		{
			get { return FilesystemUILibraryResources.ExpandChildrenFailed; }
		}

		protected override void PerformExecute (object sender, ExecutedRoutedEventArgs ea)
		{
			List<PCTreeItem> items;
			bool isEntireTree = false;
			bool toChangeSets = false;

			// A non-null parameter is cast to CommandSource, and the whole-tree path sets both
			// flags, so change sets stay collapsed and baselines are not fetched.
			if (ea.Parameter != null && ((CommandSource)ea.Parameter) == CommandSource.BUTTON) {
				items = control.GetVisibleNodes ();
				toChangeSets = true;
				isEntireTree = true;
			}
			else
			{
				items = control.GetSelectedItems ();
			}
			
			if (items == null || items.Count == 0) {
				return;
			}

			foreach (PCTreeItem item in items) {
				ExpandChildren(control, item, toChangeSets, isEntireTree);
			}
		}

		public static void ExpandChildren(DependencyObject control, PCTreeItem item, bool toChangeSets) {
			ExpandChildren(control, item, toChangeSets, false);
		}

		/// <summary>
		/// With toChangeSets true, unresolved and change-set nodes return before they are marked
		/// expanded; for example, a component holding two outgoing change sets is expanded, but the
		/// change sets themselves are not.
		/// </summary>
		public static void ExpandChildren(DependencyObject control, PCTreeItem item, bool toChangeSets, bool isExpandAll) {
			if (toChangeSets) {
				if (item.Type == PCTreeItemType.UNRESOLVED) {
				return;
				} else if (item.Type == PCTreeItemType.OUTGOING_CHANGESET
						|| item.Type == PCTreeItemType.INCOMING_CHANGESET
						|| item.Type == PCTreeItemType.SUSPENDED_CHANGESET) {
					return;
				} 
			}
				
			if (item.Type == PCTreeItemType.OUTGOING_BASELINE || item.Type == PCTreeItemType.INCOMING_BASELINE) {
				// During an expand-all a baseline is neither fetched nor expanded, so expanding
				// the whole tree sends no server request for baselines.
				if (isExpandAll) {
					return;
				}
				// A single baseline is expanded on demand, so its change sets are fetched with
				// blocking before it is marked expanded, and the fetched children are expanded too.
				FetchBaseline(control, item, true);
			} 

			item.Expanded = true;

			// The recursion passes the same flags down, so the choice made at the root applies at
			// every depth.
			for (int i=0;i<item.Count;i++) {
				PCTreeItem child = item[i];
				ExpandChildren(control, child, toChangeSets, isExpandAll);
			}
		}

		public static void FetchBaseline(DependencyObject control, PCTreeItem baseline, bool blocking){
			BaselineSyncDTO baselineData = baseline.Handle as BaselineSyncDTO;
			// Baselines that are already resolved, and handles that are not BaselineSyncDTO, are
			// left alone, so expanding again does not fetch again.
			if( baselineData != null && !baselineData.ChangeSetsResolved ) {
				ComponentSyncDTO componentData = baseline.FindHandleOfType<ComponentSyncDTO>();
				WorkspaceSyncDTO workspaceData = baseline.FindHandleOfType<WorkspaceSyncDTO>();
				client.rest.parameters.ParmsChangeSetsBaseline parms = new client.rest.parameters.ParmsChangeSetsBaseline();
				parms.activeWorkspace = new client.rest.parameters.ParmsWorkspace();
				// The active workspace and the baseline both use the workspace's repository URL,
				// while the target workspace comes from the component's incoming target.
				parms.activeWorkspace.workspaceItemId = workspaceData.WorkspaceItemId;
				parms.activeWorkspace.repositoryUrl = workspaceData.RepositoryUrl;
				parms.baseline = new client.rest.parameters.ParmsBaseline();
				parms.baseline.baselineItemId = baselineData.BaselineItemId;
				parms.baseline.repositoryUrl = workspaceData.RepositoryUrl;
				parms.componentItemId = componentData.ComponentItemId;
				parms.targetWorkspace = new client.rest.parameters.ParmsWorkspace();
				parms.targetWorkspace.workspaceItemId = componentData.TargetIncomingWorkspaceItemId;
				parms.targetWorkspace.repositoryUrl = componentData.TargetIncomingRepositoryUrl;

				// The flag starts as offline, and only a known repository in the LoggedIn state
				// clears it, so a null target URL keeps it true.
				bool isTargetOffline = true;
				// check if the repo is offiline
				if (componentData.TargetIncomingRepositoryUrl != null)
				{
					com.ibm.team.repository.common.ITeamRepository repo = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(componentData.TargetIncomingRepositoryUrl);
					if (repo != null && repo.State == com.ibm.team.repository.common.TeamRepositoryState.LoggedIn) {
						isTargetOffline = false;
					}
				}

				// IsBlocking follows the caller's flag, and the completion callback updates the
				// tree only when data came back, so a cancelled or failed fetch leaves the
				// baseline unchanged; the offline flag is passed along to that update.
				new OperationRunner<object, BaselineSyncDTO>(com.ibm.team.foundation.ui.client.ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(control.Dispatcher, FilesystemUILibraryResources.ExpandingBaseline)) { IsBlocking = blocking }.Run((obj, monitor ) => {
					return ExpandBaseline(parms, baseline.CFA, monitor);
				}, null, (obj, dto, isCancelled, error) => {
					if( dto != null ) {
						TreeItemsUtil.UpdateBaseline(baseline, baseline.Parent, dto, true,isTargetOffline);
					}
				});
			}
		}

		public static BaselineSyncDTO ExpandBaseline(client.rest.parameters.ParmsChangeSetsBaseline parms, string cfa, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor){
			// The work is split into two units: one for getting the REST client for the CFA and
			// one for the change-set request. Done runs even if either step throws, and the
			// exception still reaches the caller.
			monitor.BeginWork (FilesystemUILibraryResources.ExpandingBaseline, 2);
			try{
				return client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient (cfa, new SubProgressMonitor (monitor, 1)).getChangeSetsBaseline (parms, new SubProgressMonitor (monitor, 1));
			} finally {
				monitor.Done ();
			}
		}

		/// <see cref="CommandHandler.EvaluateCanExecute"/>
		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
		{
			// The command is enabled whenever the tree shows any node, regardless of the
			// selection, so a context-menu run with nothing selected does nothing.
			List<PCTreeItem> items = control.GetVisibleNodes();

			if (items == null || items.Count == 0) {
				return false;
			}
			return true;
		}
	}	
}
