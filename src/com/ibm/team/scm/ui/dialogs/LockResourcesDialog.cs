/*
 * Shows a checkable tree of streams and loads its nodes lazily. PendingChildrenComputer calls
 * PopulateInBackground to fill each node. For the root, it lists the streams that the given
 * workspace flows to. For an expanded stream node, it lists that stream's own stream flow targets.
 * Ticking an item ticks every node that has the same workspace item id, and Selection collects the
 * ticked wrappers. The Add and Remove buttons change the top level of the tree.
 * EvaluateDialogState keeps the error banner and the action button in step with the ticked items,
 * and it holds the button off until the first population has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using WorkspaceDTO = com.ibm.team.scm.rest.dto.WorkspaceDTO;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for LockResourcesDialog.xaml
    /// </summary>
    public partial class LockResourcesDialog : RTCDialog
    {
        /// <summary>
        /// Label of the root TreeItem that becomes the DataContext; the root's children form the
        /// top level of the tree.
        /// </summary>
        private const string ROOT_NODE = "Root";

        /// <summary>
        /// Given to the constructor; the root population uses both to fetch the workspace's flow
        /// entries, and the Add button hands the URL to the stream picker.
        /// </summary>
        private string repositoryUrl;
        private string workspaceId;
        /// <summary>
        /// Runs PopulateInBackground for a node in the background and raises ChildrenAdded; it is
        /// created with this dialog's Dispatcher so that results come back to the UI thread.
        /// </summary>
        private PendingChildrenComputer pendingChildrenComputer;

        /// <summary>
        /// Text that TopPanel shows whenever no item is ticked; it is virtual, so a derived dialog
        /// can supply its own message.
        /// </summary>
        protected virtual string ErrorMessage
        {
            get
            {
                return SCMUILibraryResources.LOCK_TARGET_REQUIRED;
            }
        }

        private Uri streamImage;
        private TreeItem rootitem;
        /// <summary>
        /// Starts false and is set only by ChildrenAdded; it is never reset. While it is false,
        /// EvaluateDialogState forces the action button off, whatever is ticked.
        /// </summary>
        private bool canEnableActionButton;

        /// <summary>
        /// Built on each read from the ticked nodes, with one entry per workspace item id. Each
        /// Handle is cast with 'as', so a ticked node whose handle is not a WorkspaceWrapper gives
        /// a null entry.
        /// </summary>
        public WorkspaceWrapper[] Selection
        {
            get
            {
                IList<TreeItem> selection = GetAllCheckedItems();
                int size = selection.Count;               
                WorkspaceWrapper[] retval = new WorkspaceWrapper[size];

                for (int i = 0; i < size; i ++) {
                    retval[i] = selection[i].Handle as WorkspaceWrapper;
                }
                
                return retval;
            }
        }

        /// <summary>
        /// The provider and the ChildrenAdded handlers are attached before the root computation
        /// starts, so the root's first result goes through them. The root gets a placeholder child
        /// so that it counts as unresolved. The Expanded handler catches expansion of any
        /// TreeViewItem in the dialog, and that is how deeper levels get loaded.
        /// </summary>
        public LockResourcesDialog(string repositoryUrl, string workspaceId)
        {
            this.streamImage = SCMImageCollection.GetImageUri("stream_obj.gif");
            this.InitializeComponent();
            this.repositoryUrl = repositoryUrl;
            this.workspaceId = workspaceId;
            this.pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
            this.pendingChildrenComputer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(this.PopulateInBackground);
            this.pendingChildrenComputer.ChildrenAdded += new EventHandler(ChildrenAdded);
            this.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(this.pendingChildrenComputer.OnNodeExpanded));
            this.rootitem = new TreeItem(ROOT_NODE, null, null, null);
            this.rootitem.Add(new UnresolvedChildrenPlaceholderItem(rootitem));
            this.DataContext = rootitem;
            this.pendingChildrenComputer.StartPendingChildrenComputation(rootitem);
            this.ButtonPanel.SetActionHandler(this);
        }

        /// <summary>
        /// The first finished population unlocks the action button. It does not re-evaluate the
        /// state itself; the next EvaluateDialogState call applies the change.
        /// </summary>
        void ChildrenAdded(object sender, EventArgs e)
        {
            this.canEnableActionButton = true;
        }

        /// <summary>
        /// Chooses its mode by parent.Handle. A null wrapper means the root, which is loaded from
        /// this dialog's workspace. A wrapper means a stream node, which is loaded from that
        /// stream's flow table. It returns an empty list when the repository is unknown or not
        /// logged in. monitor.Done runs on every path, returns included.
        /// </summary>
        private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> result = new List<TreeItem>();
            try
            {
                TeamRepositoryClient client = TeamRepositoryClient.DefaultInstance;
                ITeamRepository repository = client.GetTeamRepository(this.repositoryUrl);
                // This return is inside the try, so the finally block still calls monitor.Done.
                if (repository == null || repository.State != TeamRepositoryState.LOGGED_IN)
                {
                    return result;
                }
                monitor.BeginWork(SCMUILibraryResources.FETCHING, 10);
                ScmClient scmclient = ScmClient.DefaultInstance;

                // Only the root has no WorkspaceWrapper handle, since it was built with a null
                // handle.
                WorkspaceWrapper wrapper = parent.Handle as WorkspaceWrapper;
                if (wrapper == null)
                {
                    WorkspaceDetailsDTO workspacedetailsdto = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, this.workspaceId, false, true, new SubProgressMonitor(monitor, 10));
                    if (workspacedetailsdto.FlowEntries != null)
                    {
                        foreach (WorkspaceFlowEntryDTO wsFlow in workspacedetailsdto.FlowEntries)
                        {
                            
                            Workspace workspace;
                            // IsStream makes a server call for each flow entry; an entry whose
                            // target is not a stream, or cannot be fetched, is skipped.
                            if (IsStream(wsFlow, out workspace) && (workspace != null))
                            {
                                // True when the entry is the current or the default outgoing flow;
                                // it goes into the TreeItem's bool argument, which the Add button
                                // also passes as true for picked streams.
                                bool isdefaultinbound = (wsFlow.CurrentOutgoingFlow || wsFlow.DefaultOutgoingFlow);
                                WorkspaceWrapper wsWrapper = new WorkspaceWrapper(wsFlow.RepositoryURL, wsFlow.WorkspaceItemId, workspace.Name, workspace, null, true);
                                TreeItem streamitem = new TreeItem(workspace.Name, streamImage, parent, isdefaultinbound, wsWrapper);
                                // The placeholder gives the new node an expander; expanding it
                                // later brings this method back with the stream's wrapper as the
                                // parent.
                                streamitem.Add(new UnresolvedChildrenPlaceholderItem(parent));
                                result.Add(streamitem);
                            }                           
                        }
                    }
                    
                    (Dispatcher).BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                    {
                        // after population, signal and force a state change on the action button
                        EvaluateDialogState(result);
                    }));

                    // The root path ends here, after it has queued EvaluateDialogState on the UI
                    // dispatcher at Background priority. That queued check is given the list of
                    // root streams found, not the ticked items, so finding at least one stream
                    // clears the error banner.
                    return result;
                }

                // A wrapper built by this class already holds its Workspace; GetWorkspace is only
                // a fallback that fetches it by item id.
                Workspace theworkspace = wrapper.Workspace;
                if (theworkspace == null)
                {
                    theworkspace = this.GetWorkspace(wrapper);
                }

                if (theworkspace != null)
                {
                    // The tree belongs to the UI thread, so the ticked items are read through a
                    // synchronous Invoke. They are used below to start new child nodes ticked when
                    // the same workspace is already ticked elsewhere.
                    IList<TreeItem> allSelectedItems = (IList<TreeItem>)this.Dispatcher.Invoke(DispatcherPriority.Normal, (Func<IList<TreeItem>>)GetAllCheckedItems);

                    // A workspace without flows gets no children, and the method returns an empty
                    // list.
                    if (theworkspace.Flows != null && theworkspace.Flows.Length > 0)
                    {
                        WorkspaceDetailsDTO workspacedetailsdto = FilesystemClient.DefaultInstance.GetWorkspaceDetails(wrapper.RepositoryURL, wrapper.ItemId, false, true, new SubProgressMonitor(monitor, 10));
                        // iterate over the flows and add the target streams
                        foreach (WorkspaceFlowEntryDTO wsFlow in workspacedetailsdto.FlowEntries)
                        {
                            string itemid = wsFlow.WorkspaceItemId;
                            ITeamRepository flowrepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wsFlow.RepositoryURL);
                            if (flowrepository != null)
                            {
                                // Checks the connection to the flow's own repository before asking
                                // it for the target workspace.
                                RepositoryConnectionUtils.ValidateRepositoryConnection(this, flowrepository.ConnectionInfo.RepositoryURI); 
                                WorkspaceDTO flowsource = scmclient.GetWorkspace(flowrepository, itemid, new SubProgressMonitor(monitor, 10));
                                Workspace flowworkspace = flowsource.Workspace;
                                // Only stream targets become nodes; other flow targets are
                                // ignored.
                                if (flowworkspace.Stream)
                                {
                                    // The suffixes are appended in order. A stream "Dev" that is
                                    // both the default and the current deliver flow becomes "Dev"
                                    // + DEFAULT_FLOW + CURRENT_FLOW, while the wrapper keeps the
                                    // plain name.
                                    string name = flowworkspace.Name;

                                    // the stream has to either be the default or the current deliver flow
                                    if (flowworkspace.ItemId == theworkspace.CurrentFlows.DefaultDeliverFlow)
                                    {
                                        name += SCMUILibraryResources.DEFAULT_FLOW;
                                    }
                                    if (flowworkspace.ItemId == theworkspace.CurrentFlows.CurrentDeliverFlow)
                                    {
                                        name += SCMUILibraryResources.CURRENT_FLOW;
                                    }

                                    WorkspaceWrapper wsWrapper = new WorkspaceWrapper(wsFlow.RepositoryURL, itemid, flowworkspace.Name, flowworkspace, null, true);
                                    TreeItem streamitem = new TreeItem(name, streamImage, parent, wsWrapper);
                                    // if check box was already clicked, continue to keep it clicked
                                    streamitem.IsTicked = ListContains(allSelectedItems, streamitem);
                                    streamitem.Add(new UnresolvedChildrenPlaceholderItem(parent));
                                    result.Add(streamitem);
                                }
                            }                      
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            return result;
        }

        /// <summary>
        /// Returns null when the wrapper's repository is unknown or the server returns no DTO; the
        /// fetch reports no progress.
        /// </summary>
        private Workspace GetWorkspace(WorkspaceWrapper wrapper)
        {
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);

            if (repository != null)
            {
                RepositoryConnectionUtils.ValidateRepositoryConnection(this, repository.ConnectionInfo.RepositoryURI); 
                WorkspaceDTO workspacedto = ScmClient.DefaultInstance.GetWorkspace(repository, wrapper.ItemId, new NullProgressMonitor());
                if (workspacedto != null)
                {
                    return workspacedto.Workspace;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the other lookups, this one finds the repository by its id rather than its URL.
        /// It returns true only when a stream workspace came back, and the out value is null in
        /// every other case.
        /// </summary>
        private bool IsStream(WorkspaceFlowEntryDTO wsFlowTarget, out Workspace workspace)
        {
            workspace = null;
            if (wsFlowTarget != null)
            {
                ITeamRepository flowrepository = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(wsFlowTarget.RepositoryId);
                if (flowrepository != null)
                {
                    RepositoryConnectionUtils.ValidateRepositoryConnection(this, flowrepository.ConnectionInfo.RepositoryURI);
                    WorkspaceDTO workspacedto = ScmClient.DefaultInstance.GetWorkspace(flowrepository, wsFlowTarget.WorkspaceItemId, new NullProgressMonitor());
                    if ((workspacedto != null) && (workspacedto.Workspace != null) && (workspacedto.Workspace.Stream))
                    {
                        workspace = workspacedto.Workspace;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Remove is enabled only when the selected item's container belongs directly to the
        /// TreeView, so only top-level streams can be removed, never the nested flow targets.
        /// </summary>
        private void TreeView_Selected(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = (TreeViewItem)e.OriginalSource;
            ItemsControl parentItem = ItemsControl.ItemsControlFromItemContainer(tvi);
            this.RemoveButton.IsEnabled = parentItem is TreeView;
        }

        /// <summary>
        /// CheckAllMatchingItems copies the item's current IsTicked value, so this handler spreads
        /// either state to the other nodes for the same workspace before the dialog state is
        /// re-evaluated.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            TreeItem checkeditem = checkbox.DataContext as TreeItem;

            CheckAllMatchingItems(checkeditem);

            EvaluateDialogState();
        }

        /// <summary>
        /// Removes the selected item straight from the bound ItemsSource list; this only works
        /// while that source is a mutable IList.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            IList itemssource = this.StreamTree.ItemsSource as IList;
            itemssource.Remove(StreamTree.SelectedItem);
            EvaluateDialogState();

            // when last element is removed, we explicitly
            // disable the remove button and allow others
            // to collapse the tree

            if (itemssource.Count <= 0)
            {
                RemoveButton.IsEnabled = false;
            }
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            StreamPickerDialog spd = new StreamPickerDialog(this.repositoryUrl,true);
            WPFUtil.ShowModalDialog(spd);
            // DialogResult is a nullable bool, so a cancelled or closed picker (false or null)
            // leaves the tree unchanged.
            if (spd.DialogResult == true)
            {
                WorkspaceWrapper workspaceSelection = null;
                BasicWorkspaceDetails selection = spd.Selection;
                try
                {
                    String stream_itemid = selection.ItemId;
                    TeamRepositoryClient client = TeamRepositoryClient.DefaultInstance;
                    ITeamRepository repository = client.GetTeamRepository(selection.repositoryUrl);

                    // When the repository is not logged in, the handler returns without adding
                    // anything or re-evaluating the state.
                    if (repository == null || repository.State != TeamRepositoryState.LOGGED_IN)
                    {
                        return;
                    }

                    IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, SCMUILibraryResources.FETCHING_WORKSPACES_MESSAGE);
                    OperationRunner<object,object> runner = new OperationRunner<object,object>(viewer);
                    // workspaceSelection is set inside the delegate and read right after Run, so
                    // this blocking mode is what lets it be filled in time.
                    runner.IsBlocking = true;
                    runner.Run(delegate(object nullObj, IProgressMonitor monitor) {
                        // The 10 units are spent as 1 before the fetch, 8 for the fetch and 1 in
                        // the finally block.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_WORKSPACES_TITLE, 10);
                        try
                        {
                            monitor.Worked(1);
                            ScmClient scmclient = ScmClient.DefaultInstance;
                            WorkspaceDTO workspacedto = scmclient.GetWorkspace(repository, stream_itemid, new SubProgressMonitor(monitor, 8));
                            workspaceSelection = new WorkspaceWrapper(selection.repositoryUrl, stream_itemid, workspacedto.Workspace.Name, workspacedto.Workspace, null, true);                            
                        }
                        finally {
                            monitor.Worked(1);
                            monitor.Done();
                        }

                        return null;
                    }, null,null );
                } catch (Exception e1) {
                    // Any failure in the lookup or the fetch is only traced as a warning; the
                    // handler returns before the tree or the dialog state changes.
                    RTCTrace.Msg(TraceLevel.Warning, "Could not find selected workspace " + e1);
                    return;
                }


                if (workspaceSelection != null)
                {
                    // Parented to the root, with the bool argument set to true, like the default
                    // or current flow nodes at the top level.
                    TreeItem newitem = new TreeItem(selection.Name, streamImage, rootitem, true, workspaceSelection);
                    IList<TreeItem> listitems = this.StreamTree.ItemsSource as IList<TreeItem>;

                    TreeItem origitem;
                    // A stream that is already listed, matched by item id, is not added again. The
                    // existing node is ticked and the tick spreads to its twins, but only if it
                    // was not ticked already.
                    if (ListContains(listitems, newitem, out origitem))
                    {
                        if (origitem.IsTicked == false)
                        {
                            origitem.IsTicked = true;
                            CheckAllMatchingItems(origitem);
                        }
                    } else {
                        // The placeholder lets the new top-level stream be expanded to load its
                        // own flow targets.
                        newitem.Add(new UnresolvedChildrenPlaceholderItem(rootitem));
                        listitems.Add(newitem);
                        CheckAllMatchingItems(newitem);
                    }
                }

                // Runs even when no stream was added, so the banner and button reflect the current
                // ticks after every successful picker result.
                EvaluateDialogState();
            }
        }

        /// <summary>
        /// Reads the bound tree, so it must run on the UI thread; PopulateInBackground reaches it
        /// through Dispatcher.Invoke.
        /// </summary>
        private IList<TreeItem> GetAllCheckedItems()
        {           
            IList<TreeItem> treeitems = StreamTree.ItemsSource as IList<TreeItem>;
            return this.GetCheckedItems(treeitems);
        }

        /// <summary>
        /// Walks depth-first, adding a parent before its descendants and keeping one item per
        /// workspace item id. An item with no id matches nothing, so it is never treated as a
        /// duplicate.
        /// </summary>
        private IList<TreeItem> GetCheckedItems(IList<TreeItem> treeitems)
        {
            IList<TreeItem> checkeditems = new List<TreeItem>();
            foreach(TreeItem treeitem in treeitems)
            {
                if (treeitem.IsTicked == true && !ListContains(checkeditems, treeitem)) {
                    checkeditems.Add(treeitem);
                }
                
                ListAddRange(checkeditems, GetCheckedItems(treeitem.SubItems));
            }
            return checkeditems;
        }

        private void CheckAllMatchingItems(TreeItem checkeditem)
        {
            IList<TreeItem> treeitems = this.StreamTree.ItemsSource as IList<TreeItem>;
            this.CheckMatchingItems(treeitems, checkeditem);
        }

        /// <summary>
        /// Sets IsTicked on every node whose item id equals the given item's, the given item
        /// included, at any depth of the tree.
        /// </summary>
        private void CheckMatchingItems(IList<TreeItem> treeitems, TreeItem checkeditem)
        {
            foreach(TreeItem treeitem in treeitems)
            {
                if (ItemEquals(treeitem, checkeditem))
                {
                    treeitem.IsTicked = checkeditem.IsTicked;
                }

                CheckMatchingItems(treeitem.SubItems, checkeditem);
            }
        }

        /// <summary>
        /// Returns false if either id is null, so two items without a workspace id never match, not
        /// even an item compared with itself.
        /// </summary>
        private bool ItemEquals(TreeItem treeitem, TreeItem matchitem)
        {
            // two items are the same if they have the same workspace id

            string itemid = getWorkspaceItemId(treeitem);
            if (itemid == null)
            {
                return false;
            }

            string matchid = getWorkspaceItemId(matchitem);
            if (matchid == null)
            {
                return false;
            }

            return itemid == matchid;
        }

        /// <summary>
        /// Accepts a handle that is a Workspace or a WorkspaceWrapper; any other handle, or none,
        /// gives null.
        /// </summary>
        private string getWorkspaceItemId(TreeItem treeitem)
        {
            string itemid = null;
            if (treeitem != null && treeitem.Handle != null)
            {
                if (treeitem.Handle is Workspace)
                {
                    itemid = (treeitem.Handle as Workspace).ItemId;
                }
                else if (treeitem.Handle is WorkspaceWrapper)
                {
                    itemid = (treeitem.Handle as WorkspaceWrapper).ItemId;
                }
            }
            return itemid;
        }

        private bool ListContains(IList<TreeItem> treeitems, TreeItem matchitem)
        {
            TreeItem origitem;
            return ListContains(treeitems, matchitem, out origitem);
        }

        /// <summary>
        /// Returns the first match by item id through origitem, which stays null when nothing
        /// matches.
        /// </summary>
        private bool ListContains(IList<TreeItem> treeitems, TreeItem matchitem, out TreeItem origitem)
        {
            origitem = null;

            foreach(TreeItem treeitem in treeitems)
            {
                if (ItemEquals(treeitem, matchitem))
                {
                    origitem = treeitem;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Appends, in order, only the items whose id is not yet in the target list; the target
        /// list is changed in place.
        /// </summary>
        private void ListAddRange(IList<TreeItem> treeitems, IList<TreeItem> appenditems)
        {
            foreach (TreeItem appenditem in appenditems)
            {
                if (!ListContains(treeitems, appenditem))
                {
                    treeitems.Add(appenditem);
                }
            }
        }

        /// <summary>
        /// The banner depends only on the count, while the button also needs canEnableActionButton.
        /// For example, with two items ticked before the first population ends, the error is
        /// cleared but the button stays off.
        /// </summary>
        private void EvaluateDialogState(IList<TreeItem> checkeditems)
        {
            if (checkeditems.Count > 0)
			{
				TopPanel.ClearError();
			}
            else
            {
                TopPanel.OnError(this.ErrorMessage);
            }		
            
            // disable the action until the early population in the
            // background is done
            if (!this.canEnableActionButton)
            {
                ButtonPanel.EnableActionButton = false;
                return;
            }
            
            ButtonPanel.EnableActionButton = checkeditems.Count > 0;
        }

        /// <summary>
        /// Evaluates against the items ticked anywhere in the tree right now; like
        /// GetAllCheckedItems, it must be called on the UI thread.
        /// </summary>
        private void EvaluateDialogState()
        {
            EvaluateDialogState(GetAllCheckedItems());
        }
    }
}
