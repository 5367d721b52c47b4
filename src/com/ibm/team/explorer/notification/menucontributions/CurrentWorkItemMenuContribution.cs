/*
 * Builds a current-work submenu for a notification context menu and keeps it in step with the
 * shared current-work-item manager. The constructor subscribes to the manager's PropertyChanged
 * event, but nothing appears until AddContextMenuItems creates the items. After that, manager
 * changes, the remove click and mode switches all lead to UpdateMenuItems, which refreshes tags,
 * visibility and caption on the dispatcher thread. Dispose removes the subscription, which
 * otherwise keeps this object reachable from the manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.explorer.notification.resources;
using com.ibm.team.foundation.core.client;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.web;
using com.ibm.team.workitem.common.web.location;
using com.ibm.team.workitem.ui;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.workitemhistory.currentwork;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.explorer.notification.menucontributions
{
	internal sealed class CurrentWorkItemMenuContribution : INotifcationMenuContribution, IDisposable
    {

        #region Constructors

        private readonly Dispatcher _dispatcher;
        public CurrentWorkItemMenuContribution(Dispatcher d, ShellNotificationData notificationData)
        {
            _dispatcher = d;
            CurrentWorkItemManager.DefaultInstance.PropertyChanged += OnCurrentWorkOrSandboxChanged;

            // Basic mode is read once here from the client environment; afterwards only ChangeMode
            // updates it.
            _isBasicMode = ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.ModeBasic);
        }

        private void OnCurrentWorkOrSandboxChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateMenuItems();
        }

        #endregion
        
        #region Modify the context menu

        /// <summary>
        /// Nests the set, open and remove entries with their separators under one parent item, then
        /// adds a strip separator after it. Adding the string "-" makes the collection create a
        /// separator. The closing refresh makes the initial visibility match the manager's current
        /// state.
        /// </summary>
        public void AddContextMenuItems(ContextMenuStrip strip)
		{
            _setCurrentWorkItem = new ToolStripMenuItem(RTCShellNotificationResources.SetNewCurrentWorkItem);
            _setCurrentWorkItem.Click += _setCurrentWorkItem_Click;
            _setCurrentWorkItemSeparator = new ToolStripSeparator();

            _openWorkItem = new ToolStripMenuItem(RTCShellNotificationResources.OpenWorkItem);
            _openWorkItem.Click += OpenWorkItemClick;
            _openWorkItemSeparator = new ToolStripSeparator();
                        
            _stopCurrentWorkItem = new ToolStripMenuItem(RTCShellNotificationResources.Remove);
            _stopCurrentWorkItem.Click += _stopCurrentWorkItemClick;

            ToolStripItem[] items = { _setCurrentWorkItem, _setCurrentWorkItemSeparator, _openWorkItem, _openWorkItemSeparator, _stopCurrentWorkItem };
            _currentWorkItem = new ToolStripMenuItem(RTCShellNotificationResources.CurrentWork, null, items);
            strip.Items.Add(_currentWorkItem);

            _separator = strip.Items.Add("-");
            UpdateMenuItems();
        }

        /// <summary>
        /// Only a confirmed dialog with exactly one result is used. Cancelling, or selecting zero
        /// or several items, leaves query null and changes nothing. The menu is not refreshed here;
        /// it relies on the manager raising PropertyChanged.
        /// </summary>
        private void _setCurrentWorkItem_Click(object sender, EventArgs e)
        {
            List<WorkItemSummary> results = null;
            WorkItemSummary query = null;
            WorkItemSelectionDialog selectionDialog = new WorkItemSelectionDialog(null, null, false, false);
            WPFUtil.ShowModalDialog(selectionDialog);

            if (selectionDialog.DialogResult.HasValue && selectionDialog.DialogResult.Value)
            {
                results = selectionDialog.GetResults();
                if (results != null && results.Count == 1)
                {
                    query = results[0];
                }
            }
            if (query != null)
            {
                WorkItemHistoryWrapper currentWorkHistoryWrapper = new WorkItemHistoryWrapper(query.ItemId, query.Summary, query.Id, query.ProjectArea.Parent);
                // The new current item is only passed on when its owning repository is present and
                // in the OPEN state.
                if (currentWorkHistoryWrapper != null && query.ProjectArea.Parent != null && query.ProjectArea.Parent.State == TeamRepositoryState.OPEN)
                {
                    CurrentWorkItemManager.DefaultInstance.SetCurrentWorkItemOperation(currentWorkHistoryWrapper, query.ProjectArea.Parent);
                }
            }
        }

        /// <summary>
        /// Reads the current item from the manager rather than from the menu item's Tag. Resolves
        /// the repository from the item's URL, builds the view URL from the numeric Id, opens it in
        /// the web UI provider, and then raises the history-update event for that item.
        /// </summary>
        private void OpenWorkItemClick(object sender, EventArgs e)
        {
            WorkItemHistoryWrapper currentWorkItem = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
            ITeamRepository teamRepository = RepositoryConnectionUtils.ValidateRepositoryConnection((System.Windows.DependencyObject)null, currentWorkItem.RepositoryURL);
            ResourceLocation workItemUrl = WorkItemWebUrl.GetViewWorkItemWebUrl(currentWorkItem.Id.ToString(), teamRepository);
            WorkItemClientUIEnvironment.CurrentWorkItemWebUIProvider.OpenWebURL(workItemUrl.WebURL);
            WorkItemEventMediator.DefaultInstance.RaiseOnUpdateWorkItemHistoryEvent(currentWorkItem, new EventArgs());
        }

		private void _stopCurrentWorkItemClick(object sender, EventArgs e)
		{
			// Refreshes directly after deactivating, as well as through any manager event.
			CurrentWorkItemManager.DefaultInstance.ValidateAndDeactivateCurrentWork(CurrentWorkItemManager.DefaultInstance.CurrentWorkItem);
			UpdateMenuItems();
		}

		private void UpdateMenuItems()
        {
            // Manager events may arrive on another thread; Invoke marshals onto the dispatcher
            // thread and blocks until the menu is updated. Any event raised before
            // AddContextMenuItems is ignored, since the items do not exist yet.
            if (_currentWorkItem == null)
            {
                return;
            }
            // Invoke is synchronous, so the caller waits until all three steps have run on the
            // dispatcher thread.
            _dispatcher.Invoke(new ThreadStart(() =>
                                                    {
                                                        SetMenuItemData();
                                                        SetMenuItemsVisibility();
                                                        EvaluateMenuItemsCaption();
                                                    }));
        }

		/// <summary>
		/// Both tags mirror the manager's current item, or null when there is none.
		/// </summary>
		private void SetMenuItemData()
		{
			WorkItemHistoryWrapper currentWorkItem = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
			_openWorkItem.Tag = currentWorkItem;
			_stopCurrentWorkItem.Tag = currentWorkItem;
		}

		/// <summary>
		/// In basic mode the parent, its strip separator and the set entry are always hidden.
		/// Otherwise they show only when a sandbox is set. Open and remove additionally need a
		/// current item. For example, with a sandbox set but no current item, the submenu shows
		/// only the set entry.
		/// </summary>
		private void SetMenuItemsVisibility()
		{
			bool isSandboxSet = CurrentWorkItemManager.DefaultInstance.IsSandboxSet();

			if (!_isBasicMode)
			{
				_currentWorkItem.Visible = isSandboxSet;
				_separator.Visible = isSandboxSet;
				_setCurrentWorkItem.Visible = isSandboxSet;
			}
			else
			{
				_currentWorkItem.Visible = false;
				_separator.Visible = false;
				_setCurrentWorkItem.Visible = false;
			}

			if (CurrentWorkItemManager.DefaultInstance.CurrentWorkItem == null || !isSandboxSet)
			{
				ChangeMenuItemsVisibility(false);
				return;
			}

			ChangeMenuItemsVisibility(true);
		}

		private void EvaluateMenuItemsCaption()
		{
			_currentWorkItem.Text = RTCShellNotificationResources.CurrentWork;
		}

		/// <summary>
		/// The separator after the set entry is toggled with open and remove, so the set entry
		/// stands alone when they are hidden.
		/// </summary>
		private void ChangeMenuItemsVisibility(bool visibility)
		{
			_openWorkItem.Visible = visibility;
			_openWorkItemSeparator.Visible = visibility;
			_stopCurrentWorkItem.Visible = visibility;
			_setCurrentWorkItemSeparator.Visible = visibility;
		}

		#endregion

		#region Change Mode

		/// <summary>
		/// Reapplies visibility at once, so a switch to basic mode hides the submenu even if it is
		/// already in the strip.
		/// </summary>
		public void ChangeMode(ModeOfOperation newMode)
		{
			_isBasicMode = newMode.Equals(ModeOfOperation.ModeBasic);
			UpdateMenuItems();
		}

		#endregion


        /// <summary>
        /// Only the manager subscription is released; the menu items remain in the strip.
        /// </summary>
        public void Dispose()
        {
            CurrentWorkItemManager.DefaultInstance.PropertyChanged -= OnCurrentWorkOrSandboxChanged;
        }

        /// <summary>
        /// These stay null until AddContextMenuItems runs. UpdateMenuItems checks only
        /// _currentWorkItem before touching any of them.
        /// </summary>
        private ToolStripItem _openWorkItem;
		private ToolStripItem _openWorkItemSeparator;
		private ToolStripItem _stopCurrentWorkItem;
		private ToolStripItem _setCurrentWorkItemSeparator;

		private ToolStripItem _currentWorkItem;
        private ToolStripItem _setCurrentWorkItem;
		private ToolStripItem _separator;

		private bool _isBasicMode;
	}
}
