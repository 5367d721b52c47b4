/*
 * Shows the registered repository connections in a sorted tree, or an initial page instead when no
 * repository is registered. Node expansion goes through a PendingChildrenComputer, which calls
 * back ComputeChildrenForPendingNodes; that method routes TATreeItem node types to
 * RepositoryConnectionsEventMediator events that return the children. Collapsing some nodes
 * replaces their children with a placeholder, so they are recomputed on the next expand. Key,
 * mouse, drag and context-menu input is handled here for TATreeItem nodes and otherwise forwarded
 * to mediator subscribers. Subscriptions made in the constructor and removed in Cleanup react to
 * repositories being added or removed, to login errors and to server renames, and page-navigation
 * calls are forwarded to ParentControl once it is assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using com.ibm.team.foundation.ui;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.internalimpl;
using System.Windows.Threading;
using System.Threading;

using com.ibm.team.repository.explorer.repositoryconnections.events;

using com.ibm.team.repository.explorer.repositoryconnections.resources;
using com.ibm.team.repository.explorer.repositoryconnections.contextmenus;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.foundation.ui.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using System.Drawing;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.repository.explorer.repositoryconnections
{
    /// <summary>
    /// Interaction logic for Connections.xaml
    /// </summary>
    public partial class Connections : UserControl, ISharedPageControl
    {
        /// <summary>
        /// Filled by OnContextMenuOpening from GetSelectedItems, so it is empty when nothing is
        /// selected or the selected handles differ in type.
        /// </summary>
        private List<TreeItem> currentSelectedTreeItems = new List<TreeItem>();
        /// <summary>
        /// Created in the constructor with this control's dispatcher; it receives tree Expanded
        /// events and asks ComputeChildrenForPendingNodes, through ChildrenProviders, for the real
        /// children.
        /// </summary>
        private PendingChildrenComputer pendingChildrenComputer;
        /// <summary>
        /// Set true by OnItemSelected or by a right click on a tree item, and false by a right
        /// click on empty space; it gates context-menu building, drag-start recording and drag
        /// raising.
        /// </summary>
        private bool isAnItemSelected = false;

        /// <summary>
        /// Its ScmLoginError event is subscribed in SetupSubscriptions and removed again in
        /// RemoveSubscriptions.
        /// </summary>
        private TransportErrorEventMediator transportMediator = TransportErrorEventMediator.DefaultInstance;

        /// <summary>
        /// True while at least one repository is registered; SetRepositoryConnectionsInitialState
        /// reads it to choose between the initial page and the tree.
        /// </summary>
        private bool connected = false;
        /// <summary>
        /// Source of the RepositoryAdded, RepositoryRemoved and ServerRenamed events this control
        /// listens to.
        /// </summary>
        private ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();

        /// <summary>
        /// Recorded on left button down, relative to the window root because GetPosition gets null,
        /// and compared with the current pointer in OnPreviewMouseMove to detect a drag.
        /// </summary>
        private System.Windows.Point mouseLeftButtonPosition;

        /// <summary>
        /// Static, so the flag is shared by every Connections instance: while any instance shows a
        /// login error dialog, further ScmLoginError events are dropped, not queued.
        /// </summary>
        private static bool hasOpenScmErrorDialog = false;

        /// <summary>
        /// Taken from the "DataProvider" resource; it stays null if that resource is missing or
        /// holds another type, and Cleanup releases it once.
        /// </summary>
        private ConnectionsDataProvider _connectionsDataProvider;

        /// <summary>
        /// Becomes true when ParentControl is assigned; every forwarding member checks it, so calls
        /// made before that point do nothing.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// Lets OnServerRenamed skip a repository whose rename message is already being displayed.
        /// </summary>
        ServerRenamedMessageDisplayHandler serverRenamedMesageDisplayHandler = ServerRenamedMessageDisplayHandler.DefaultInstance;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Connections()
        {

            // Must run first, because TreeView_Connections, InitialPage and the DataProvider
            // resource are all created by the XAML.
            InitializeComponent();

            // Clearing first leaves a single ascending sort on each item's SortAttribute property,
            // so the tree is ordered by it.
            this.TreeView_Connections.Items.SortDescriptions.Clear();
            SortDescription sd = new SortDescription("SortAttribute", ListSortDirection.Ascending);
            this.TreeView_Connections.Items.SortDescriptions.Add(sd);

            // TryFindResource returns null instead of throwing when the key is missing, which the
            // null check below relies on.
            ObjectDataProvider provider = TryFindResource("DataProvider") as ObjectDataProvider;

            if (provider != null)
            {
                _connectionsDataProvider = provider.ObjectInstance as ConnectionsDataProvider;
            }

            // ChildrenProviders is the callback the computer uses to fetch children for a node
            // that still shows a placeholder.
            pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
            pendingChildrenComputer.ChildrenProviders += ComputeChildrenForPendingNodes;

            // The handlers are added on the tree, so Expanded and Collapsed events bubbling up
            // from any nested TreeViewItem reach them.
            this.TreeView_Connections.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
            this.TreeView_Connections.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(OnNodeCollapsed));

            // Subscribing in the constructor makes the mediators call into this control until
            // Cleanup runs RemoveSubscriptions.
            SetupSubscriptions();
        }

        #region UI Events

        /// <summary>
        /// Loaded handler: recomputes connected from the current repository count, so zero
        /// repositories shows the initial page and one or more shows the tree.
        /// </summary>
        private void OnRepositoryConnectionsLoaded(object sender, RoutedEventArgs e)
        {
            ITeamRepositoryClient teamRepositoriesClient = TeamPlatform.GetTeamRepositoryClient();
            List<ITeamRepository> allTeamRepositories = new List<ITeamRepository>(teamRepositoriesClient.GetTeamRepositories());
            
            if (allTeamRepositories.Count == 0)
            {
                this.connected = false;
            } 
            else
            {
                this.connected = true;
            }

            this.SetRepositoryConnectionsInitialState();                
        }

        /// <summary>
        /// Key Down event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on a non-TA item is forwarded to subscribers, and Enter on a TATreeItem does
            // nothing; the cast assumes the tree raised the event.
            if (e.Key == Key.Return)
            {
                TreeView treeView1 = (TreeView)e.Source;
                TreeItem selectedTreeItem = (TreeItem)treeView1.SelectedItem;

                // SelectedItem can be null; because "is" is false for null, an empty selection
                // takes the forwarding branch here and in the Delete case.
                if (!(selectedTreeItem is TATreeItem))
                {
                    RepositoryConnectionsEventMediator.DefaultInstance.RaiseWindowsRTCNodeEnterKeyClickedEvent(sender, e);
                }
            }
            else if (e.Key == Key.Delete)
            {
                TreeView treeView1 = (TreeView)e.Source;
                TreeItem selectedTreeItem = (TreeItem)treeView1.SelectedItem;

                //Non TA tree items are handled by the event subscribers
                if (!(selectedTreeItem is TATreeItem))
                {
                    RepositoryConnectionsEventMediator.DefaultInstance.RaiseWindowsRTCNodeDeleteKeyClickedEvent(sender, e);
                }
                else
                {
                    //TA tree items are handled here
                    OnDeleteKeyPressed(selectedTreeItem);
                }
            }
        }

        /// <summary>
        /// Only a TA item whose Handle is an ITeamRepository is deleted; Delete on any other TA
        /// item does nothing.
        /// </summary>
        private void OnDeleteKeyPressed(TreeItem selectedTreeItem)
        {
            object handle = selectedTreeItem.Handle;
            if (handle is ITeamRepository)
            {
                // Logs out and removes the repository; the RepositoryRemoved handler then updates
                // the view if the list becomes empty.
                DeleteRepository(handle as ITeamRepository);
            }       
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double clicks are forwarded only for exactly one selected non-TA item; a
            // multi-selection or a TA item is ignored.
            if (TreeView_Connections.GetSelectedItems().Count == 1 
                && !(TreeView_Connections.GetSelectedItems()[0] is TATreeItem))
            {
                RepositoryConnectionsEventMediator.DefaultInstance.RaiseWindowsRTCNodeDoubleClickedEvent(this, e);
            }      
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // get the selected item
            CustomTreeView sourceTreeView = (CustomTreeView)e.Source;
            // When the last right click hit empty space, the event is left unhandled and nothing
            // is built here.
            if(isAnItemSelected)
            {
                // get the selected items, using the treeview
                currentSelectedTreeItems = GetSelectedItems(sourceTreeView);

                // An empty list means no selection or mixed handle types; marking the event
                // handled suppresses the menu.
                if (currentSelectedTreeItems.Count == 0)
                {
                    e.Handled = true;
                    return;
                }
                
                bool raiseEventForContextItemToBePopulated = false;
                // The first selected item alone picks the menu; the four listed TA types get menus
                // built here.
                if (currentSelectedTreeItems[0] is TATreeItem)
                {
                    TATreeItemType type = (currentSelectedTreeItems[0] as TATreeItem).Type;

                    if (type == TATreeItemType.MY_PA_ROOT)
                    {
                        RepositoryConnectionContextMenu.ExportContributorWrapper(e, sourceTreeView);
                    } 
                    else if (type == TATreeItemType.SERVER)
                    {
                        RepositoryConnectionsRootContextMenu.CreateRepositoryRootContextMenu(e, sourceTreeView);
                    }
                    else if (type == TATreeItemType.PA_ROOT)
                    {
                        ProjectAreaRootContextMenu.CreateProjetAreaRootContextMenu(e, sourceTreeView);
                    } 
                    else if (type == TATreeItemType.PA)
                    {
                        ProjectAreaContextMenu.ExportContributorWrapper(e, sourceTreeView);
                    }
                    else
                    {
                        //and now handling special cases
                        raiseEventForContextItemToBePopulated = true;                        
                    }
                }

                // Raised for non-TA items and for TA types not handled above, so subscribers can
                // fill the menu.
                if(!(currentSelectedTreeItems[0] is TATreeItem) || raiseEventForContextItemToBePopulated)
                {
                    // if any item is selected .. service the context menu.
                    RepositoryConnectionsEventMediator.DefaultInstance.RaiseContextMenuWindowsRTCOpeningEvent(this, e);
                }
            }
        }

        /// <summary>
        /// Returns every selected TreeItem only when Selection reports that all of their handles
        /// share one type; for example, two repository nodes are both returned, while a repository
        /// plus a project area returns an empty list.
        /// </summary>
        private List<TreeItem> GetSelectedItems(CustomTreeView treeView)
        {
            List<object> selectedItemsList = treeView.GetSelectedItems();
            List<TreeItem> selectedTreeItemsList = new List<TreeItem>();            
            List<object> selectedHandlesList = new List<object>();
            
            // Returning early avoids building a Selection over an empty handle list.
            if (selectedItemsList.Count == 0)
            {
                return selectedTreeItemsList;
            }

            foreach (var item in selectedItemsList)
            {
                // Selected objects that are not TreeItems are skipped, so they neither appear in
                // the result nor affect the same-type check.
                if (item is TreeItem)
                {
                    selectedTreeItemsList.Add((TreeItem)item);
                    selectedHandlesList.Add(((TreeItem)item).Handle);
                }
            }

            Selection selection = Selection.Create<object>(treeView, selectedHandlesList);
            if (selection.AreAllOfSameType())
            {
                return selectedTreeItemsList;
            }
            else
            {
                return new List<TreeItem>();
            }
        }

        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            // Stores the element that raised the selection in the tree's Tag and enables context
            // menus and dragging.
            TreeView_Connections.Tag = e.OriginalSource;
            isAnItemSelected = true;
        }

        /// <summary>
        /// Mouse Right Button Down event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            //sets newly selected item in tree view
            if (e != null)
            {
                // Right click selects the TreeViewItem under the pointer, so OnContextMenuOpening
                // sees it as the current selection.
                TreeViewItem treeViewItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);

                if(treeViewItem != null)
                {
                    treeViewItem.IsSelected = true;
                    isAnItemSelected = true;
                }
                else
                {
                    isAnItemSelected = false;
                }
                // Marking the event handled stops it from being routed further.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Mouse Left Button Down event.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The position is updated only while an item is selected; otherwise the earlier value
            // stays.
            if (e != null && isAnItemSelected)
            {
                mouseLeftButtonPosition = e.GetPosition(null);
            }
        }

        /// <summary>
        /// Mouse PreviewMove event.
        /// </summary>
        private void OnPreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e != null)
            {
                System.Windows.Point point = e.GetPosition(null);
                Vector diff = mouseLeftButtonPosition - point;

                // A drag starts only when both axes pass the system minimums, so a move of 20
                // pixels horizontally and 0 vertically does not count.
                if (e.LeftButton == MouseButtonState.Pressed &&
                  (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance)
                  && (Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    TreeView treeView1 = (TreeView)e.Source;

                    // Dragging must begin on an item's TextBlock; TA items are skipped because
                    // they use built-in drag handling.
                    if (isAnItemSelected && e.OriginalSource is TextBlock)
                    {
                        TreeItem selectedTreeItem = (TreeItem)treeView1.SelectedItem;

                        //TATreeItems use the built in drag/drop event handling
                        if (!(selectedTreeItem is TATreeItem))
                        {
                            RepositoryConnectionsEventMediator.DefaultInstance.RaiseOnDragTreeViewItemEvent(sender, e);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Project area and My Workspaces TA nodes, and recalculable nodes, drop their children on
        /// collapse and get a placeholder, so the pending computer reloads them on the next expand.
        /// Other TA types keep their children.
        /// </summary>
        private void OnNodeCollapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem collapsedTreeViewItem = (TreeViewItem)e.OriginalSource;
            TreeItem collapsedTreeItem = (TreeItem)collapsedTreeViewItem.Header;
            if (collapsedTreeItem is TATreeItem)
            {
                TATreeItem collapsedTAItem = (TATreeItem)collapsedTreeItem;
                switch (collapsedTAItem.Type)
                {
                    case TATreeItemType.PA:
                        collapsedTAItem.Clear();
                        collapsedTAItem.Add(new UnresolvedChildrenPlaceholderItem(collapsedTAItem));
                        break;
                    case TATreeItemType.Z_MYWORKSPACES_ROOT:
                        collapsedTAItem.Clear();
                        collapsedTAItem.Add(new UnresolvedChildrenPlaceholderItem(collapsedTAItem));
                        break;
                    default:
                        break;
                }
            }
            else if (collapsedTreeItem is IRecalculableChildrenTATreeItem)
            {
                //clear and add a fake node onto this item
                //items are reloaded on expansion.
                collapsedTreeItem.Clear();
                collapsedTreeItem.Add(new UnresolvedChildrenPlaceholderItem(collapsedTreeItem));
            }
        }

        /// <summary>
        /// Method that expands a node to add its child nodes.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        private List<TreeItem> ComputeChildrenForPendingNodes(TreeItem parent, IProgressMonitor monitor)
        {
            // Children come from mediator events whose results are returned directly; in every
            // other case the monitor is marked done here and null is returned.
            if (parent is TATreeItem)
            {
                TATreeItem parentItem = (TATreeItem)parent;
                switch (parentItem.Type)
                {
                    case TATreeItemType.PA:
                        ProjectAreaWorkingCopy paWorkingCopy = parentItem.Handle as ProjectAreaWorkingCopy;
                        if (paWorkingCopy != null)
                        {
                            ITeamRepository repo = paWorkingCopy.Parent;
                            // For a project area that is not ACTIVE, Invoke runs the connection
                            // check on the control's dispatcher and blocks until it finishes,
                            // which may let the user log in.
                            if (paWorkingCopy.State != ProjectAreaState.ACTIVE && this.Dispatcher != null) // Active state is when it is fully loaded
                            {
                                // Since the PA hasn't loaded yet, we may be in an error state; allow the user to login
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
                                {
                                    RepositoryConnectionUtils.ValidateRepositoryConnection(this, repo.ConnectionInfo.RepositoryURI);
                                });
                            }
                            // State is checked again after validation, so a project area that
                            // became ACTIVE gets its children in this same call; otherwise it
                            // falls through to return null.
                            if (paWorkingCopy.State == ProjectAreaState.ACTIVE)
                            {
                                return RepositoryConnectionsEventMediator.DefaultInstance.RaiseProjectAreaWindowsRTCExpandedEvent(parent, monitor);
                            }
                        }
                        break;
                    case TATreeItemType.Z_MYWORKSPACES_ROOT:
                        return RepositoryConnectionsEventMediator.DefaultInstance.RaiseMyWorkspacesWindowsRTCExpandedEvent(parent, monitor);
                    case TATreeItemType.SANDBOXES_ROOT:
                        return RepositoryConnectionsEventMediator.DefaultInstance.RaiseSandboxRootWindowsRTCExpandedEvent(parent, monitor);
                    case TATreeItemType.HISTORY_ROOT:
                        return RepositoryConnectionsEventMediator.DefaultInstance.RaiseWorkItemHistoryWindowsRTCExpandedEvent(parent, monitor);
                    default:
                        break;
                }
            }
            else if (parent is IRecalculableChildrenTATreeItem)
            {
                // Non-TA recalculable nodes get their children from subscribers of the generic
                // node-expanded event.
                return RepositoryConnectionsEventMediator.DefaultInstance.RaiseWindowsRTCNodeExpandedEvent(parent, monitor);
            }

            ProgressMonitorUtil.Done(monitor);
            return null;
        }

        private void transportMediator_ScmLoginError(object sender, FailedRequestEventArgs e)
        {
            if (this.Dispatcher != null)
            {
                // BeginInvoke queues the dialog work on the UI thread without blocking the thread
                // that raised the error.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
                {                
                    // Events without a repository are ignored.
                    if (e.repository != null)
                    {
                        try
                        {
                            //Checking if the repository is in an error state.
                            //In this case, the scm login dialog will not contain
                            //correct information. Instead show login / client 
                            //server mismatch dialogs
                            if (e.repository.ErrorState == TeamRepositoryErrorState.CLIENT_SERVER_VERSION_MISMATCH)
                            {
                                // The static flag is set before the modal dialog and cleared when
                                // it returns, so errors raised meanwhile are dropped.
                                if (!hasOpenScmErrorDialog)
                                {
                                    hasOpenScmErrorDialog = true;
                                    BasicMessageDialog clientServerDialog = new BasicMessageDialog(this,
                                        RepositoryConnectionsNamespaceResources.CLIENT_SERVER_MISMATCH_TITLE,
                                        e.repository.ErrorMessage, SystemIcons.Information, BasicMessageDialog.OK, System.Windows.MessageBoxResult.OK);

                                    // Version details are read from the inner exception's own
                                    // inner exception; if either level or its VersionMismatchData
                                    // is missing, all three strings stay empty.
                                    TeamRepositoryException innerEx = e.innerException as TeamRepositoryException;
                                    string clientVer = string.Empty;
                                    string serverVer = string.Empty;
                                    string downloadURL = string.Empty;

                                    if (innerEx != null)
                                    {
                                        TeamRepositoryException doubleInnerEx = innerEx.InnerException as TeamRepositoryException;
                                        if (doubleInnerEx != null && doubleInnerEx.VersionMismatchData != null)
                                        {
                                            clientVer = doubleInnerEx.VersionMismatchData.ClientVersion ?? string.Empty;
                                            serverVer = doubleInnerEx.VersionMismatchData.ServerVersion ?? string.Empty;
                                            downloadURL = doubleInnerEx.VersionMismatchData.DownloadURL ?? string.Empty;
                                        }
                                    }

                                    clientServerDialog.SetDialogContent(new RepositoryLoginErrorControl(e.repository, serverVer, clientVer,
                                        RepositoryConnectionsNamespaceResources.CLIENT_INCOMPATIBLE_MESSAGE, downloadURL));

                                    WPFUtil.ShowModalDialog(clientServerDialog);
                                    hasOpenScmErrorDialog = false;
                                }
                            }
                            else
                            {
                                // Every other error state gets the generic connection-failed
                                // exception dialog, guarded by the same flag.
                                if (!hasOpenScmErrorDialog)
                                {
                                    hasOpenScmErrorDialog = true;
                                    ExceptionHandler.DisplayException(this, RepositoryConnectionsNamespaceResources.CONNECTION_FAILED, e.repository.ErrorMessage, e.innerException);
                                    hasOpenScmErrorDialog = false;
                                }
                            }
                        }
                        catch (Exception x)
                        {
                            // Clearing the flag here lets a later error still show a dialog after
                            // a failure while showing this one.
                            hasOpenScmErrorDialog = false;
                            RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::transportMediator_ClientServerVersionMismatchError: exception handling AuthRequired errors " + x);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Set initial state of connections.xaml.
        /// </summary>
        private void SetRepositoryConnectionsInitialState()
        {
            // Hidden, unlike Collapsed, keeps the hidden element's layout space while the other
            // one is shown.
            if (!this.connected)
            {
                this.InitialPage.Visibility = System.Windows.Visibility.Visible;
                this.TreeView_Connections.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.InitialPage.Visibility = System.Windows.Visibility.Hidden;
                this.TreeView_Connections.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Method that deletes the repository and removes it from the list of connected repositories.
        /// </summary>
        /// <param name="repository"></param>
        private static void DeleteRepository(ITeamRepository repository)
        {
            ITeamRepositoryClient teamRepositoriesClient = TeamPlatform.GetTeamRepositoryClient();
            try
            {
                // Logout exceptions are ignored; the state check below decides whether removal
                // happens.
                repository.Logout();
            }
            catch (Exception) { }

            // The repository is removed only if it ended up DISCONNECTED; otherwise it stays in
            // the list.
            if (repository.State == TeamRepositoryState.DISCONNECTED)
            {
                teamRepositoriesClient.RemoveTeamRepository(repository);
            }
        }

        /// <summary>
        /// Event call when tr is added.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RepositoryAdded(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                // Only the first added repository changes the view; later additions leave it as it
                // is.
                if (!this.connected)
                {
                    this.connected = true;
                    SetRepositoryConnectionsInitialState();
                }
            }
        }

        private void RepositoryRemoved(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                ITeamRepositoryClient teamRepositoriesClient = TeamPlatform.GetTeamRepositoryClient();
                // The list is queried again instead of counting removals, and the view switches
                // back to the initial page only when it is empty.
                List<ITeamRepository> allTeamRepositories = new List<ITeamRepository>(teamRepositoriesClient.GetTeamRepositories());

                // Handling last repository is in DELETED state
                if (allTeamRepositories.Count == 0)
                {
                    this.connected = false;
                    SetRepositoryConnectionsInitialState();
                }
            }
        }

        #region ISharedPageControl Members

        public ISharedPageControl ParentControl
        {
            set
            {
                // Assigning the parent turns on forwarding for every member guarded by
                // initialized.
                this.parentControl = value;
                initialized = true;
            }
            get
            {
                return parentControl;
            }
        }

        private void OnServerRenamed(object sender, ServerRenamedEventArgs e)
        {
            if (this.Dispatcher != null)
            {
                // Invoke runs the check and dialog on the UI thread and blocks the raising thread
                // until the dialog closes.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
                {
                    if (e.repository != null)
                    {
                        try
                        {
                            // A repository whose rename message is already being displayed is
                            // skipped, so it is not reported twice.
                            if (serverRenamedMesageDisplayHandler.IsMessageDisplayedForRepository(e.repository.ConnectionInfo.RepositoryURI))
                            {
                                return;
                            }
                            // Only the SERVER_RENAMED and PUBLIC_URI_CHANGED error states produce
                            // the restart dialog.
                            if (e.repository.ErrorState == TeamRepositoryErrorState.SERVER_RENAMED || e.repository.ErrorState == TeamRepositoryErrorState.PUBLIC_URI_CHANGED)
                            {
                                // The text joins the rename message, the reason formatted with the
                                // repository's error message, three line breaks, and the advice
                                // text.
                                string messageString = RepositoryCommonMessages.ServerRenamedMessage + " " + string.Format(RepositoryCommonMessages.ServerRenameReason, e.repository.ErrorMessage) + "\n\n\n" + RepositoryConnectionsNamespaceResources.ServerRenameShellAdvice;
                                BasicMessageDialog renameMessageDialog = new BasicMessageDialog(this,
                                    RepositoryCommonMessages.RestartRequired,
                                    messageString, SystemIcons.Error, BasicMessageDialog.OK, System.Windows.MessageBoxResult.OK);

                                WPFUtil.ShowModalDialog(renameMessageDialog);
                            }
                        }
                        catch (Exception x)
                        {
                            RTCTrace.Msg(TraceLevel.Warning, "Connections::OnServerRenamed: " + x);
                        }
                    }
                });
            }
        }

        private void SetLinkData()
        {
            // Going through the property setter forwards the value to the parent once initialized;
            // the lower levels are cleared.
            SecondLevelLink = RepositoryConnectionsNamespaceResources.Connections_Link;
            this.ThirdLevelLink = System.String.Empty;
            this.FourthLevelLink = System.String.Empty;
        }

        private void OnStartupViewClicked(object sender, RoutedEventArgs e)
        {
            SetStartupPageVisible();
        }

        /// <summary>
        /// Method that switches the page to Connection view.
        /// </summary>
        public void SetStartupPageVisible()
        {
            // Before a parent is assigned this does nothing.
            if (this.initialized)
            {
                this.ParentControl.MakeVisible();
            }
        }

        public void MakeVisible()
        {
            // LinksHandler must be assigned before this runs, because it is dereferenced to
            // register this control as the current page.
            this.Visibility = System.Windows.Visibility.Visible;
            SetTopPanel(RepositoryConnectionsNamespaceResources.TAN_Title, RepositoryConnectionsNamespaceResources.TAN_Summary);
            this.LinksHandler.CurrentPage = this;
            SetLinkData();
        }

        public void SetTopPanel(string panelTitle, string panelSummary)
        {
            if (this.initialized)
            {
                this.ParentControl.SetTopPanel(panelTitle, panelSummary);
            }
        }

        /// <summary>
        /// Assigned from outside; MakeVisible depends on it being set.
        /// </summary>
        public BrowseLinksHandler LinksHandler { get; set; }

        public void OnClickFirstLevelLink()
        {
            // The first-level link takes the user back to the parent page.
            if (this.initialized)
            {
                this.ParentControl.MakeVisible();
            }
        }

        /// <summary>
        /// Second- and third-level link clicks do nothing on this page.
        /// </summary>
        public void OnClickSecondLevelLink() { }

        public void OnClickThirdLevelLink() { }

        public void SetValidationError(string message)
        {
            if (this.initialized)
            {
                this.ParentControl.SetValidationError(message);
            }
        }

        public void ClearValidationError()
        {
            if (this.initialized)
            {
                this.ParentControl.ClearValidationError();
            }
        }

        /// <summary>
        /// Both accessors throw, so any code that reads or writes the first-level link on this
        /// control fails.
        /// </summary>
        public string FirstLevelLink
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public string SecondLevelLink
        {
            get
            {
                return secondLevelLink;
            }
            set
            {
                // The value is always kept locally but forwarded only once initialized; a value
                // set earlier is not sent when the parent arrives later.
                this.secondLevelLink = value;
                if (this.initialized)
                {
                    this.ParentControl.SecondLevelLink = value;
                }
            }
        }

        public string ThirdLevelLink
        {
            get
            {
                return thirdLevelLink;
            }
            set
            {
                // Same store-then-forward rule as SecondLevelLink.
                this.thirdLevelLink = value;
                if (this.initialized)
                {
                    this.ParentControl.ThirdLevelLink = value;
                }
            }
        }

        public string FourthLevelLink
        {
            get
            {
                return fourthLevelLink;
            }
            set
            {
                // Same store-then-forward rule as SecondLevelLink.
                fourthLevelLink = value;
                if (this.initialized)
                {
                    this.ParentControl.FourthLevelLink = value;
                }
            }
        }

        private void SetupSubscriptions()
        {
            // Four subscriptions are made here; RemoveSubscriptions must mirror each one.
            transportMediator.ScmLoginError += new EventHandler<FailedRequestEventArgs>(transportMediator_ScmLoginError);
            mediator.RepositoryAdded += new EventHandler<RepositoryOperationEventArgs>(RepositoryAdded);
            mediator.RepositoryRemoved += new EventHandler<RepositoryOperationEventArgs>(RepositoryRemoved);
            mediator.ServerRenamed += new EventHandler<ServerRenamedEventArgs>(OnServerRenamed);
        }

        private void RemoveSubscriptions()
        {
            // A new delegate for the same method and target compares equal to the one added, so -=
            // removes the original subscription; removing one that is absent is a no-op.
            transportMediator.ScmLoginError -= new EventHandler<FailedRequestEventArgs>(transportMediator_ScmLoginError);
            mediator.RepositoryAdded -= new EventHandler<RepositoryOperationEventArgs>(RepositoryAdded);
            mediator.RepositoryRemoved -= new EventHandler<RepositoryOperationEventArgs>(RepositoryRemoved);
            mediator.ServerRenamed -= new EventHandler<ServerRenamedEventArgs>(OnServerRenamed);
        }

        public void Cleanup() 
        {
            // Only top-level tree items are examined; the three root types each raise their own
            // closing event for subscribers.
            ItemCollection itemCollection = TreeView_Connections.Items;

            foreach (object obj in itemCollection)
            {
                TATreeItem customSCMTreeItem = obj as TATreeItem;
                if (customSCMTreeItem != null)
                {
                    if (customSCMTreeItem.Type == TATreeItemType.Z_MYWORKSPACES_ROOT) // My Workspaces
                    {
                        RepositoryConnectionsEventMediator.DefaultInstance.RaiseMyWorkspacesWindowClosingEvent(customSCMTreeItem);
                    }

                    if (customSCMTreeItem.Type == TATreeItemType.SANDBOXES_ROOT) // My Sandboxes
                    {
                        RepositoryConnectionsEventMediator.DefaultInstance.RaiseMySandboxesWindowClosingEvent(customSCMTreeItem);
                    }

                    if (customSCMTreeItem.Type == TATreeItemType.HISTORY_ROOT) // Work item history
                    {
                        RepositoryConnectionsEventMediator.DefaultInstance.RaiseWorkItemHistoryWindowClosingEvent(customSCMTreeItem);
                    }
                }
            }

            // Unsubscribing stops the mediators from calling back into this control after cleanup.
            RemoveSubscriptions();

            if (_connectionsDataProvider != null)
            {
                _connectionsDataProvider.Cleanup(); 
                // Nulling the provider makes a second Cleanup call skip it.
                _connectionsDataProvider = null;
            }
        }

        #endregion

        /// <summary>
        /// Backing fields for ParentControl and the link properties.
        /// </summary>
        private ISharedPageControl parentControl;
        private string secondLevelLink;
        private string thirdLevelLink;
        private string fourthLevelLink;
    }
}
