/*
 * Dialog that lets the user pick outgoing change sets to deliver. For the selected change set it
 * shows details and changes, and it keeps a running count of picks plus a warning when a picked
 * change set has no comment. The protected constructor builds the UI and subscribes to the
 * sync-view and scheduled-update events. The public constructor then stores the deliver data and
 * fills the change-set page, so deliverData is set before InitializeChangeSetsPage reads it.
 * Mediator callbacks are re-posted to the dialog's dispatcher before they touch controls.
 * Subclasses can change the direction string, titles and detail text through the virtual members.
 */
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.service;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.filesystem.ui.usercontrols;

namespace com.ibm.team.filesystem.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for DeliverChangeSetDialog.xaml
    /// </summary>
    public partial class DeliverChangeSetDialog : RTCDialog
    {
        /// <summary>
        /// Passed to both pages when they are initialized; subclasses override it to change the
        /// direction.
        /// </summary>
        protected virtual String flowDirection
        {
            get
            {
                return "outgoing";
            }
        }
        
        /// <summary>
        /// Set by the public constructor. It stays null when only the protected constructor has
        /// run, and in that case UpdateCount skips the no-comment warning.
        /// </summary>
        private DeliverData deliverData = null;
        private readonly SyncEventsMediator.SyncViewHandler syncViewHandler = null;
        private readonly SyncEventsMediator.ScheduledUpdatesHandler scheduledUpdatesHandler = null;

        /// <summary>
        /// Builds one record per picked item, in pick order, from the item's change-set handle and
        /// the workspace and component DTOs reached through its component wrapper.
        /// </summary>
        public OutgoingFileSyncInformation[] PickedChangeSets
        {
            get
            {
                List<PCTreeItem> selectedItems = ChangeSets_Page.GetPickedItems();
                OutgoingFileSyncInformation[] selected = new OutgoingFileSyncInformation[selectedItems.Count];
                for (int i = 0; i < selectedItems.Count; i++)
                {
                    ChangeSetWrapper cs = selectedItems[i].Wrapper as ChangeSetWrapper;
                    ChangeSetSyncDTO handle = selectedItems[i].Handle as ChangeSetSyncDTO;
                    ComponentWrapper component = cs.ComponentWrapper;
                    ComponentSyncDTO componentDTO = component.DescribingDTO as ComponentSyncDTO;
                    WorkspaceSyncDTO workspaceDTO = component.WorkspaceWrapper.DescribingDTO as WorkspaceSyncDTO;
                    selected[i] = SyncCache_Common.CreateOutgoingFileSyncInformation(workspaceDTO, componentDTO, handle);
                }
                return selected;
            }
        }

        /// <summary>
        /// SetNameAndSummary is virtual and is called from here, so a subclass override runs before
        /// that subclass's own constructor body.
        /// </summary>
        protected DeliverChangeSetDialog():base()
        {            
            this.InitializeComponent();
            SetNameAndSummary();
            this.ButtonPanel.SetActionHandler(this);
            if (this.syncViewHandler == null)
            {
                this.syncViewHandler = new SyncEventsMediator.SyncViewHandler(this.OnSyncViewEventHandler);
            }
            // This subscription and the one below are undone in RTCDialog_Unloaded.
            SyncEventsMediator.DefaultInstance.SyncViewEvent += this.syncViewHandler;
            if (this.scheduledUpdatesHandler == null)
            {
                this.scheduledUpdatesHandler = new SyncEventsMediator.ScheduledUpdatesHandler(this.OnScheduledUpdatesEventHandler);
            }
            SyncEventsMediator.DefaultInstance.ScheduledUpdatesEvent += this.scheduledUpdatesHandler;
        }

      

        /// <summary>
        /// Chains to the protected constructor first, so the handlers are wired before the
        /// change-set page is filled.
        /// </summary>
        public DeliverChangeSetDialog(DeliverData data):this()
        {
            this.deliverData = data;
            InitializeChangeSetsPage();
        }

        protected virtual void SetNameAndSummary()
        {
            this.Title = FilesystemUILibraryResources.DeliverDialogTitle;
            this.TopStackPanel.PanelName = FilesystemUILibraryResources.DeliverChangeSets;
            this.TopStackPanel.PanelSummary = FilesystemUILibraryResources.DeliverPanelSummary;
        }

        #region Event handling
        /// <summary>
        /// Runs after the constructor has already filled the change-set page, so an initial
        /// selection can be applied.
        /// </summary>
        private void RTCDialog_Loaded(Object sender, RoutedEventArgs e)
        {
            this.ChangeSets_Page.SetInitialSelection();
        }

        /// <summary>
        /// Detaches from the mediator and disposes both pages; while subscribed, the mediator keeps
        /// a reference to this dialog and keeps invoking its handlers.
        /// </summary>
        private void RTCDialog_Unloaded(Object sender, RoutedEventArgs e)
        {
            if (this.syncViewHandler != null)
            {
                SyncEventsMediator.DefaultInstance.SyncViewEvent -= this.syncViewHandler;
            }
            if (this.scheduledUpdatesHandler != null)
            {
                SyncEventsMediator.DefaultInstance.ScheduledUpdatesEvent -= this.scheduledUpdatesHandler;
            }

            this.ChangeSets_Page.Dispose();
            this.Changes_Page.Dispose();
        }

        private void TreeViewItem_Selected(Object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = e.OriginalSource as TreeViewItem;
            UpdateSelection(tvi.DataContext as PCTreeItem);
        }

        private void CheckBox_CheckedChanged(Object sender, RoutedEventArgs e)
        {
            // Only checkbox sources change the count, and other routed sources are ignored.
            if (e.OriginalSource is CheckBox)
            {
                UpdateCount();
            }
        }

        private void OnSyncViewEventHandler(Object sender, SyncEventsMediator.SyncViewEventArgs e)
        {
            // Queues the real work on the dialog's dispatcher at background priority, so it runs
            // on the UI thread after higher-priority work already queued there.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (SyncEventsMediator.SyncViewHandler)this.OnSyncViewEventHandlerMain, sender, e);
        }

        private void OnSyncViewEventHandlerMain(Object sender, SyncEventsMediator.SyncViewEventArgs e)
        {
            // replace all changesets refresh but we may be in the middle of doing that and could repeat the last selection
            PCTreeItem previousSelection = this.ChangeSets_Page.GetSelectedItem();
            // Picks and selection are captured before the page is rebuilt and then restored
            // through SetPreviousPicks and SetPreviousSelection, so a refresh keeps what the user
            // had chosen.
            List<PCTreeItem> picks = this.ChangeSets_Page.GetPickedItems();
            ChangeSets_Page.ReInitialize();
            InitializeChangeSetsPage(); // re-init list to identify changed changesets
            this.ChangeSets_Page.SetPreviousPicks(picks);
            Changes_Page.ReInitialize();
            ChangeSets_Page.SetPreviousSelection(previousSelection);
            // The selection is read back after restoring, so the details and changes reflect what
            // the rebuilt page actually selected; UpdateCount then refreshes the count and
            // warning.
            PCTreeItem newSelection = this.ChangeSets_Page.GetSelectedItem();
            this.UpdateSelection(newSelection);
            this.UpdateCount();
        }

        protected virtual void InitializeChangeSetsPage()
        {
            ChangeSets_Page.Initialize(flowDirection,deliverData.resourceProperties);
        }

        private void OnScheduledUpdatesEventHandler(Object sender, SyncEventsMediator.ScheduledUpdatesEventArgs e)
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (SyncEventsMediator.ScheduledUpdatesHandler)this.OnScheduledUpdatesEventHandlerMain, sender, e);
        }

        /// <summary>
        /// Shows the update message while an operation runner with no input runs, and RunCompleted
        /// clears that text whatever the outcome.
        /// </summary>
        private void OnScheduledUpdatesEventHandlerMain(object sender, SyncEventsMediator.ScheduledUpdatesEventArgs e)
        {
            this.Block_Progress.Text = FilesystemUILibraryResources.PendingChangesUpdate;
            OperationRunner<Object, Object> populateRunner = new OperationRunner<Object, Object>(new EmbeddedProgressViewer(this.Block_Progress, true, null));
            populateRunner.Run(null, null, new OperationRunner<object, object>.RunCompleted(this.RunCompleted));
        }

        private void RunCompleted(Object input, Object result, Boolean isCancelled, Exception error)
        {
            this.Block_Progress.Text = string.Empty;
        }

        #endregion

        #region Change set selection
        private void UpdateSelection(PCTreeItem item)
        {
            // With no item or a RELATED_CHANGESET item, the changes page is emptied. An item whose
            // wrapper is not a ChangeSetWrapper leaves both panes as they were.
            if (item == null || item.Type == PCTreeItemType.RELATED_CHANGESET)
            {
                this.Changes_Page.UnInitialize();
            }
            else
            {
                //update detail blurb
                ChangeSetWrapper cs = item.Wrapper as ChangeSetWrapper;
                if (cs != null)
                {
                    ComponentSyncDTO component = cs.ComponentWrapper.DescribingDTO as ComponentSyncDTO;
                    if (component != null)
                    {
                        // The details text is refreshed only when the component DTO is a
                        // ComponentSyncDTO, but the changes page is initialized either way.
                        this.Details.Text = GetDetailsText(component);
                    }

                    Changes_Page.Initialize(flowDirection, cs);
                }
            }
        }

        /// <summary>
        /// Fills the format string with the local workspace, the component, the target workspace
        /// and the component again.
        /// </summary>
        protected virtual String GetDetailsText(ComponentSyncDTO component)
        {
            return String.Format(FilesystemUILibraryResources.Change_set_details,
                component.LocalWorkspaceName, component.ComponentName, component.TargetOutgoingWorkspaceName, component.ComponentName);
        }

        #endregion

        #region Update title and count
        /// <summary>
        /// The action button is enabled only when at least one change set is picked; for example,
        /// zero picks shows 0 and disables it.
        /// </summary>
        private void UpdateCount()
        {
            int count = this.ChangeSets_Page.GetPickedItems().Count;
            this.Count.Text = count.ToString();
            this.ButtonPanel.EnableActionButton = count > 0;

            if (this.deliverData != null)
            {
                UpdateWarning();
            }

        }

        /// <summary>
        /// Shows the warning if any picked change set lacks a comment, and otherwise clears the
        /// panel's error area.
        /// </summary>
        private void UpdateWarning()
        {
            List<PCTreeItem> pickedItems = this.ChangeSets_Page.GetPickedItems();
            if (TreeItemsUtil.AreThereChangeSetsWithNoComment(pickedItems))
            {
                this.TopStackPanel.OnWarning(FilesystemUILibraryResources.DeliverWarningNoComment);
            }
            else
            {
                this.TopStackPanel.ClearError();
            }
        }
        #endregion
    }
}
