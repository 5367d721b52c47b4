/*
 * Shows the pending ports of one workspace component as a list bound to a PortEditorDataProvider,
 * and turns user actions on that list into provider or handler calls. Initialize follows
 * construction: it swaps in the given provider, fills PendingPortsCollection from PortsUtil, sets
 * the button panel, list and info panel DataContexts to the provider and attaches drag support.
 * Filling the list also starts a sync-view lookup whose completion writes the status text, using
 * the component's accept queue size when it is found. Selection changes, the remove and start
 * buttons, the context menu and drag-and-drop reordering all work from
 * list_pendingPorts.SelectedItems and pass the PortWrapper handles of the selected items on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.handlers.port;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Interop;

namespace com.ibm.team.filesystem.ui.portui {
    public partial class PendingPortsSection : UserControl, IDisposable {
        public PortEditorDataProvider EditorDataProvider { get; private set; }

        /// <summary>
        /// Yields null when there is no provider; PopulatePendingPortsSection checks for this
        /// before reading the repository, workspace and component ids.
        /// </summary>
        PortEditorInput  Input { get {
                if (EditorDataProvider == null) {
                    return null;
                }
                return EditorDataProvider.EditorInput; } }

        /// <summary>
        /// One shared placeholder row for an otherwise empty list; because it is a single instance,
        /// Contains and Remove find it by reference.
        /// </summary>
        private readonly PortDisplayItem noChangeSetNode = new NothingToPortDisplayItem();

        private delegate void RefreshOnSyncViewEvent(SyncViewDTO syncViewDto);

        private BaseDragableListViewManager dragListManager;

        public PendingPortsSection() {
            // A default provider exists before EnableDisableButtons runs, so the button-state
            // update has a target; Initialize later replaces it.
            EditorDataProvider = new PortEditorDataProvider();
            InitializeComponent();
            ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
            
            // Must come after InitializeComponent, because it reads list_pendingPorts, which
            // InitializeComponent creates.
            EnableDisableButtons();
        }

        public void Initialize(PortEditorDataProvider dataProvider) {
            this.EditorDataProvider = dataProvider;
            // The collection is filled before the panels are given the provider as their
            // DataContext.
            PopulatePendingPortsSection();
            buttonPanel_pendingPorts.DataContext = EditorDataProvider;
            list_pendingPorts.DataContext = EditorDataProvider;
            panel_pendingInfo.DataContext = EditorDataProvider;
            EnableDisableButtons();
            // Drag support is attached only here, so drag reordering is available only after
            // Initialize.
            dragListManager = new BaseDragableListViewManager(list_pendingPorts);
        }

        public void PopulatePendingPortsSection() {
            // The list is rebuilt from scratch on every call, and this also drops the placeholder
            // row.
            EditorDataProvider.PendingPortsCollection.Clear();
            var numPendingPorts = 0;
            // Ports are listed only when Input is set and PortsUtil reports pending ports for its
            // repository, workspace and component.
            if (Input != null && PortsUtil.HasPendingPorts(Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId)) {
                ClearNoChangeSetMessageIfBeingDisplayed();
                var portWrappers = PortsUtil.GetPendingPortWrappers(
                    Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId);
                foreach (var pw in portWrappers) {
                    EditorDataProvider.PendingPortsCollection.Add(new PortDisplayItem(pw));
                }
                // Kept for the completion delegate below, which reports this count together with
                // the queue size.
                numPendingPorts = portWrappers.Length;
            }
            // If nothing was added, the collection holds only the placeholder row, so the list
            // never shows up empty.
            if (NoChangeSetsToDisplay()) {
                DisplayMessageForNoChangeSets();
            }

            // Without an input there is no sync view to query, so the status text keeps its
            // previous value.
            if (Input == null) {
                return;
            }
            
            // The first delegate produces the SyncViewDTO and the second receives it together with
            // the cancellation flag and any exception.
            var runner = new OperationRunner<PortEditorInput, SyncViewDTO>(new HiddenProgressViewer());
            runner.Run(
                delegate(PortEditorInput input, IProgressMonitor monitor) {
                    // A null result, for example when there is no CopyFileArea, leaves the queue
                    // size unknown.
                    if (input != null && input.CopyFileArea != null) {
                        return FilesystemClient.DefaultInstance.GetSyncView(input.CopyFileArea, monitor);
                    }
                    return null;
                },
                Input,
                delegate(PortEditorInput input, SyncViewDTO result, bool isCancelled, Exception exception) {
                    // -1 marks an unknown queue size. It stays -1 when the fetch returns nothing
                    // or the component is not in the sync view; the cancellation and exception
                    // arguments are not consulted.
                    long portQueue = -1;
                    if (result != null) {
                        var compSyncDto = FindComponentInSyncView(result, input);
                        if (compSyncDto != null) {
                            portQueue = compSyncDto.AcceptQueueSize;
                        }
                    }
                    DisplayPendingPortInfo(numPendingPorts, portQueue);
                    EditorDataProvider.NotifyPendingPortListChange();
                });
        }
        
        /// <summary>
        /// Takes the same path as the start button, for callers outside this control.
        /// </summary>
        public void InitiateAccept() {
            EditorDataProvider.StartPorting(this);
        }

        private void OnStartPorting(object sender, RoutedEventArgs e) {
            var button = sender as Button;
            if (button != null) {
                EditorDataProvider.StartPorting(this);
            }
        }
        
        private void OnRemovePorts(object sender, RoutedEventArgs e) {
            var button = sender as Button;
            if (button != null) {
                // Nothing is removed when the selection is empty; only PortDisplayItem entries add
                // handles to the list passed on.
                var selectedItems = list_pendingPorts.SelectedItems;
                if (selectedItems == null || selectedItems.Count <= 0) {
                    return;
                }
                var portWrappers = new List<PortWrapper>(selectedItems.Count);
                foreach (var item in selectedItems) {
                    if (item is PortDisplayItem) {
                        portWrappers.Add((item as PortDisplayItem).Handle);
                    }
                }
                EditorDataProvider.RemovePorts(this, portWrappers);
            }
        }
        
        /// <summary>
        /// The context menu is built from the current selection each time it is about to open; with
        /// no selection the existing menu is left as it is.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e) {
            var userControl = sender as FrameworkElement;
            if (userControl == null) {
                return;
            }
            var selection = list_pendingPorts.SelectedItems;
            if (selection.Count == 0) {
                return;
            }
            // The selection is valid only when every selected entry is a real port item and not
            // the placeholder.
            var validSelection = IsValidSelectionForContextMenu(selection);
            var contextMenu = userControl.ContextMenu;
            if (validSelection) {
                var wrappers = new List<PortWrapper>(selection.Count);
                foreach (var item in selection) {
                    var itemAsHistoryItem = item as PortDisplayItem;
                    if (itemAsHistoryItem != null) {
                        wrappers.Add((item as PortDisplayItem).Handle);
                    } else {
                        return;
                    }
                }
                // A menu is created on demand so the contributed items have somewhere to go.
                if (contextMenu == null) {
                    contextMenu = new ContextMenu();
                    userControl.ContextMenu = contextMenu;
                }
                // PortsUtil supplies the menu items for these wrappers in this editor's
                // repository, workspace and component.
                var contributingMenuItems =
                    PortsUtil.GetContributedMenuItemsForPortWrappers(wrappers,
                    Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId, 
                    this);
                if (contributingMenuItems != null && contributingMenuItems.Count > 0) {
                    ContextMenuHelper.ContributeItemsToContextMenu(
                        Selection.Create(userControl, wrappers.ToArray()), 
                        contributingMenuItems.ToArray(), contextMenu);
                }
            }
            // Removing the ContextMenu when the selection is invalid or nothing was contributed
            // keeps an empty menu from opening.
            if (!validSelection || contextMenu.Items == null || contextMenu.Items.Count == 0) {
                userControl.ContextMenu = null;
            }
        }

        /// <param name="numDisplayedPorts">Number of ports that are currently being displayed in
        /// the pending ports section</param>
        /// <param name="totalPendingPorts">The total number of pending ports (including the ones
        /// that are being displayed).  If there are not enough ports to identify a queue size,
        /// this value should be -1</param>
        private void DisplayPendingPortInfo(int numDisplayedPorts, long totalPendingPorts) {
            // The message is picked by count. 0 and 1 have fixed texts. Above 1, the X-of-Y text
            // is used only when the known total exceeds the shown count: 3 shown with a queue of
            // 10 gives showing 3 of 10, while 3 with a total of -1 or 3 gives the plain
            // multiple-ports text. A negative count leaves info null.
            String info = null;
            
            if (numDisplayedPorts == 0) {
                info = FilesystemUILibraryResources.PortEditorInfoMessage_NoPendingPort;
            } else if (numDisplayedPorts == 1) {
                info = FilesystemUILibraryResources.PortEditorInfoMessage_SinglePendingPort;
            } else if (numDisplayedPorts > 1) {
                if (totalPendingPorts > 0 && totalPendingPorts > numDisplayedPorts) {
                    info = String.Format(FilesystemUILibraryResources.PortEditorInfoMessage_ShowingXofYPendingPorts,
                        numDisplayedPorts, totalPendingPorts);
                } else {
                    info = String.Format(FilesystemUILibraryResources.PortEditorInfoMessage_MultiplePendingPorts,
                        numDisplayedPorts);
                }
            }
            
            EditorDataProvider.PendingPortStatusInfo = info;
        }

        private void EnableDisableButtons() {
            // The provider recomputes whether porting can start. Remove is disabled when nothing
            // is selected; otherwise the provider decides from the handles of the selected items.
            EditorDataProvider.UpdateCanStartProperty();
            var selectedItems = list_pendingPorts.SelectedItems;
            if (selectedItems == null || selectedItems.Count <= 0) {
                EditorDataProvider.CanRemove = false;
                return;
            }
            var portWrappers = new List<PortWrapper>(selectedItems.Count);
            foreach (var item in selectedItems) {
                if (item is PortDisplayItem) {
                    portWrappers.Add((item as PortDisplayItem).Handle);
                }
            }
            EditorDataProvider.UpdateCanRemoveProperty(portWrappers);
        }

        /// <summary>
        /// Runs on every selection change, so the button states follow the current selection.
        /// </summary>
        private void PortSelectionChanged(object sender, SelectionChangedEventArgs e) {
            var listBox = sender as ListBox;
            if (listBox != null) {
                EnableDisableButtons();
            }
        }

        /// <summary>
        /// Finds the workspace whose id matches the input's WorkspaceId, then the component in it
        /// whose id matches ComponentId, and returns the first match or null.
        /// </summary>
        private ComponentSyncDTO FindComponentInSyncView(SyncViewDTO syncViewDto, PortEditorInput input) {
            if (syncViewDto != null && syncViewDto.Workspaces != null) {
                foreach (var wsSync in syncViewDto.Workspaces) {
                    if (input.WorkspaceId.Equals(wsSync.WorkspaceItemId)) {
                        foreach (var compSync in wsSync.Components) {
                            if (input.ComponentId.Equals(compSync.ComponentItemId)) {
                                return compSync;
                            }
                        }
                    }
                }
            }
            return null;
        }

        private void OnDragDrop(object sender, DragEventArgs e) {
            // The event is marked handled up front, so drops rejected below are not processed
            // further by other listeners.
            e.Handled = true;
            // The drag data carries the source ListBox, and the dragged ports are that list's
            // current selection.
            var listBox = e.Data.GetData(typeof(ListBox)) as ListBox;
            if (listBox == null) {
                return;
            }

            var pendingCollection = EditorDataProvider.PendingPortsCollection;
            var selectedItems = listBox.SelectedItems;
            if (!(sender is ListBoxItem)) {
                return;
            }
            // The sender is the list item that was dropped on, and its DataContext is the port the
            // selection is reordered against. The placeholder has no Handle, so a drop on it is
            // rejected.
            var target = ((ListBoxItem)(sender)).DataContext as PortDisplayItem;
            if (selectedItems == null || selectedItems.Count == 0 || target == null || target.Handle == null) {
                RTCTrace.Msg(TraceLevel.Info, "Reordering of pending ports failed: ");
                RTCTrace.Msg(TraceLevel.Info, "Is selectedItem null: " + (selectedItems == null));
                RTCTrace.Msg(TraceLevel.Info, "SelectedCount: " + (selectedItems != null? selectedItems.Count : 0));
                RTCTrace.Msg(TraceLevel.Info, "Is target null: " + (target == null));
                return;
            }
                var targetItemId = target.Handle.PortItemId;
            var selectedItemIds = new List<String>(selectedItems.Count);
            foreach (var item in selectedItems) {
                if (item is PortDisplayItem) {
                    var changeSetItem = item as PortDisplayItem;
                    selectedItemIds.Add(changeSetItem.Handle.PortItemId);
                }
            }
                if (targetItemId == null || selectedItemIds.Count == 0) {
                    return;
                }
                    // A drop onto one of the dragged items does nothing.
                    if (selectedItemIds.Contains(targetItemId)) {
                        return;
                    }
            var title = FilesystemUILibraryResources.PortEditor_ReorderDialogTitle;
            var message = FilesystemUILibraryResources.Porteditor_ReorderConfirmationDialog;
            // The confirmation dialog defaults to No, so only an explicit Yes reorders the ports.
            var dialog = new BasicMessageDialog(this, title, message,
                    System.Drawing.SystemIcons.Question,
                    BasicMessageDialog.Yes_No,
                    MessageBoxResult.No, MessageBoxResult.No);
            dialog.ShowModalDialog();
            if (dialog.Result == MessageBoxResult.Yes) {
                // The handler is run directly with the target id and the dragged ids in selection
                // order.
                new ReorderPortsHandler(this, new RoutedUICommand(),
                    Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId,
                    targetItemId, selectedItemIds.ToArray()).ExecuteCommandExplicitly(this);
            }
        }

        /// <summary>
        /// Has no Handle and shows a fixed message as its Name; it serves as the empty-list
        /// placeholder.
        /// </summary>
        private class NothingToPortDisplayItem : PortDisplayItem {
            public NothingToPortDisplayItem() : base(null) {
                Name = FilesystemUILibraryResources.NoChangeSetMessage;
            }
        }

        private bool NoChangeSetsToDisplay() {
            return EditorDataProvider.PendingPortsCollection.Count == 0;
        }

        private void DisplayMessageForNoChangeSets() {
            EditorDataProvider.PendingPortsCollection.Add(noChangeSetNode);
        }

        private void ClearNoChangeSetMessageIfBeingDisplayed() {
            // Removes the shared placeholder by reference, if it is present.
            if (EditorDataProvider.PendingPortsCollection.Contains(noChangeSetNode)) {
                EditorDataProvider.PendingPortsCollection.Remove(noChangeSetNode);
            }
        }

        // A valid selection is made of pending port items only
        private bool IsValidSelectionForContextMenu(System.Collections.IList selection) {
            // A null or empty selection is invalid, and a single non-port entry or the placeholder
            // makes the whole selection invalid.
            var result = false;
            if (selection != null && selection.Count > 0) {
                foreach (var item in selection) {
                    if (!(item is PortDisplayItem) || item is NothingToPortDisplayItem) {
                        return false;
                    }
                }
                result = true;
            }
            return result;
        }

        public void Dispose() {
            // The drag manager is disposed and cleared, so a second Dispose does nothing.
            if (dragListManager != null) {
                dragListManager.Dispose();
                dragListManager = null;
            }
        }
    }
}
