/*
 * A WPF wizard page where the user picks where to share: a repository connection, then a
 * workspace, component and optional folder from a tree that loads lazily. As an alternative, the
 * user can type the name of a new workspace. Each choice is written into a ShareWizardOutput, and
 * the page then either moves to a later page or returns a Finished or Canceled result. When a tree
 * node is expanded, PendingChildrenComputer calls PopulateInBackground, and the type of the node's
 * Handle decides which level is fetched. New components and folders added under a node whose
 * children are not yet fetched wait in two dictionaries and are merged in when that node loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.dialogs.validation;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.client;
using com.ibm.team.scm;
using com.ibm.team.scm.ui.resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace com.ibm.team.scm.ui
{
    public partial class SelectComponentPage : OverridePageFunction, INotifyPropertyChanged
    {
        /// <summary>
        /// Serves as the items source of the connection combo: the known repositories, followed by
        /// one DummyTeamRepository entry. Selecting that last entry starts the creation of a new
        /// connection.
        /// </summary>
        public WorkerThreadObservableCollection<ITeamRepository> RepositoryListSource = new WorkerThreadObservableCollection<ITeamRepository>();
        
        /// <summary>
        /// The invisible root of the workspace tree. Its direct children are workspaces, and it
        /// gets rebuilt each time the repository is refreshed.
        /// </summary>
        private TreeItem workspaceRoot;

        /// <summary>
        /// Fetches the children of an expanded node off the UI thread through PopulateInBackground,
        /// using the page's Dispatcher to hand the results back.
        /// </summary>
        private PendingChildrenComputer pendingChildrenComputer;

        /// <summary>
        /// New components keyed by workspace ItemId. They were created while that workspace's
        /// children had not been fetched yet, and PopulateInBackground appends them to the fetched
        /// components.
        /// </summary>
        private Dictionary<string, List<Component>> pendingNewComponents;
        /// <summary>
        /// New folders keyed by the parent Handle instance. Handle does not override equality, so a
        /// lookup matches only the same object that the tree item holds. At most one folder is kept
        /// per parent, because a later one replaces the earlier one.
        /// </summary>
        private Dictionary<Handle, Folder> pendingNewFolders;

        /// <summary>
        /// Bound by the tree view. Assigning it raises PropertyChanged, so the displayed tree is
        /// replaced as a whole, or cleared when the value is null.
        /// </summary>
        public TreeItem WorkspaceRoot
        {
            get { return workspaceRoot; }
            set
            {
                workspaceRoot = value;
                OnPropertyChanged("WorkspaceRoot");
            }
        }

        // the input information gathered from the previous pages
        private ShareWizardInput wizardInput;

        // our result output which will be passed to the next page
        private ShareWizardOutput wizardOutput = new ShareWizardOutput();

        // cached icon images
        private System.Uri componentImage = SCMImageCollection.GetImageUri("compont_unld_obj.gif");
        /// <summary>
        /// Icon URIs are resolved once here and shared by every tree item created.
        /// </summary>
        private System.Uri workspaceImage = SCMImageCollection.GetImageUri("workspace_obj.gif");
        private System.Uri folderImage = SCMImageCollection.GetImageUri("folder_obj.gif");

        // indicates whether the share was cancelled
        private bool cancelShare = false;

        /// <summary>
        /// TypeName that marks a versionable as a folder. PopulateInBackground shows only
        /// versionables with this type, and folders created on this page are given it.
        /// </summary>
        private const string FOLDER_TYPE = "com.ibm.team.scm.Folder";
        /// <summary>
        /// Label of the hidden root item. The root has a null Handle, and that null is what
        /// PopulateInBackground reads as the top level.
        /// </summary>
        private const string ROOT_NODE = "Root";
        /// <summary>
        /// ItemId and StateId given to components created on this page and not yet in the
        /// repository.
        /// </summary>
        private const string NEW_COMPONENT = "new";
        /// <summary>
        /// ItemId marking a folder that exists only on this page. PopulateInBackground skips the
        /// server query for it, and selecting it records its path as NewFolderPath.
        /// </summary>
        private const string NEW_FOLDER = "new";
        /// <summary>
        /// Constructor for the select component page.
        /// </summary>
        /// <param name="wizardInput">input arguments to the wizard</param>
        /// <param name="wizardOutput">output result from the wizard</param>
        public SelectComponentPage(ShareWizardInput wizardInput, ShareWizardOutput wizardOutput)
        {

            // The generated controls are created here, before any of them (such as
            // connectionCombo) is used below.
            InitializeComponent();

            this.wizardInput = wizardInput;
            // Makes the page its own binding source, so the XAML can bind to WorkspaceRoot and
            // RepositoryListSource.
            this.DataContext = this;

            // Only FOLDER and FILE shares set a title; any other share type keeps the default.
            switch(wizardInput.ShareType)
            {
                case ShareTypes.FOLDER:
                    this.WindowTitle = SCMUILibraryResources.SHARE_FOLDER_IN_JAZZ_TITLE;
                    break;
                case ShareTypes.FILE:
                    this.WindowTitle = SCMUILibraryResources.SHARE_FILE_IN_JAZZ_TITLE;
                    break;
            }

            // Jazz top-level item provider
            this.pendingChildrenComputer = new PendingChildrenComputer(
                this.Dispatcher);
            // Each time a node is expanded, the computer calls PopulateInBackground with that node
            // to get its children.
            this.pendingChildrenComputer.ChildrenProviders +=
                new PendingChildrenComputer.GetChildrenInBackground(
                    this.PopulateInBackground);

            // A cancel decided here is carried out only once the page has loaded, in
            // SelectComponentPage_Loaded.
            this.Loaded += new RoutedEventHandler(SelectComponentPage_Loaded);

            // May show modal prompts until a connection exists. It returns true when the user
            // gives up, and the rest of the setup is then skipped.
            cancelShare = CheckForRepositories();

            if (cancelShare == false)
            {
                // fill the connection list with the known repositories
                TeamRepositoryClient client = TeamRepositoryClient.DefaultInstance;

                // Read again after CheckForRepositories, so the list includes any connections
                // created during its prompts.
                ITeamRepository[] repositories = client.GetTeamRepositories();
                foreach (ITeamRepository repository in repositories)
                {
                    RepositoryListSource.Add(repository);
                }

                // Add a dummy new repository entry
                RepositoryListSource.Add(new DummyTeamRepository());
                // The dummy entry stays last; connectionCombo_SelectionChanged inserts new
                // connections in front of it.
                connectionCombo.ItemsSource = RepositoryListSource;

                // Registered on the page, so expansion events bubbling up from any TreeViewItem in
                // the tree reach the children computer.
                this.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));

                // This count is never 0 at this point, because the dummy entry was just added. The
                // first entry becomes the initial selection, which also fires
                // connectionCombo_SelectionChanged.
                if (RepositoryListSource.Count > 0)
                {
                    wizardOutput.Repository = RepositoryListSource[0];
                    connectionCombo.SelectedItem = RepositoryListSource[0];
                }                
            }            
        }

        /// <summary>
        /// Completes the cancel that the constructor recorded in cancelShare, by returning a
        /// Canceled result right after the page loads.
        /// </summary>
        void SelectComponentPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (cancelShare)
            {                
                CancelShare();
                return;                
            }
        }

        /// <summary>
        /// Check if the user has any repositories. If the user doesn't have any repositories then they are prompted to create
        /// them until a repository exists or the user chooses not to create one.
        /// </summary>
        /// <returns>true if the user cancels out, false if the user doesn't cancel out</returns>
        public bool CheckForRepositories()
        {
            // Keeps asking the user to create a connection while none exists. Returns true only if
            // the user picks Cancel in the warning dialog; any other answer goes around the loop
            // and opens the connection dialog again.
            TeamRepositoryClient tc = TeamRepositoryClient.DefaultInstance;
            bool bCanceling = false;

            ITeamRepository[] repositories = tc.GetTeamRepositories();

            // A null array is treated the same as an empty one.
            while (repositories == null || repositories.Length == 0)
            {
                // Opens the connection dialog. Its return value is ignored here, and the
                // repository list is read again instead.
                RepositoryConnectionUtils.CreateNewRepositoryConnection(this);

                repositories = tc.GetTeamRepositories();

                if ((repositories == null) || (repositories.Length == 0))
                {
                    // get user's input on how to get into the share flow
                    string MessageText = SCMUILibraryResources.No_Connected_Repositories;
                    BasicMessageDialog dialog = new BasicMessageDialog(this, SCMUILibraryResources.No_Connected_Repositories_Title, MessageText, SystemIcons.Warning, BasicMessageDialog.OK_Cancel, MessageBoxResult.Cancel, new String[] { SCMUILibraryResources.CREATE_REPOSITORY_CONNECTION_BUTTON, CommonMessages.CANCEL_BUTTON_NAME });
                    WPFUtil.ShowModalDialog(dialog);

                    MessageBoxResult result = dialog.Result;

                    // user chose not to sign in, they probably want to cancel
                    if (result == MessageBoxResult.Cancel)
                    {
                        // The flag is set before leaving the loop, so the caller knows the wizard
                        // should close.
                        bCanceling = true;                        
                        // close this wizard early
                        break;
                    }
                }
            }

            return bCanceling;
        }

        /// <summary>
        /// Runs in the background for one expanded node and returns its child items. A null Handle
        /// means the root, so the contributor's workspaces are returned. A WorkspaceHandle returns
        /// its components, plus any pending new ones. A ComponentHandle or FolderHandle returns
        /// only the folder versionables at that path, plus any pending new folder. Every returned
        /// item gets a placeholder child so that it can be expanded in turn. monitor.Done runs on
        /// every path, including the early return and exceptions.
        /// </summary>
        private List<TreeItem> PopulateInBackground(
            TreeItem parent,
            IProgressMonitor monitor)
        {
            List<TreeItem> items = new List<TreeItem>();
            ScmClient client = ScmClient.DefaultInstance;

            try
            {
                ITeamRepository teamRepository = wizardOutput.Repository;
                // Returns an empty list when no repository is chosen.
                if (teamRepository == null)
                    return items;

                monitor.BeginWork(SCMUILibraryResources.FETCHING, 100);
                // The top-level root was built with a null Handle, so a null here means the
                // workspace level.
                Handle handle = parent.Handle as Handle;
                if (handle == null)
                {
                    // top level: the current contributor's workspaces
                    Workspace[] workspaces = client.GetCurrentContributorWorkspaces(teamRepository,
                        new SubProgressMonitor(monitor, 100));
                    
                    foreach (Workspace workspace in workspaces)
                    {
                        handle = new WorkspaceHandle(workspace, workspace.ItemId);
                        TreeItem item = new TreeItem(
                            workspace.Name,
                            this.workspaceImage,
                            parent,
                            handle);
                        // The placeholder makes the node expandable. Its children are fetched only
                        // when the node is expanded.
                        item.Add(new UnresolvedChildrenPlaceholderItem(parent));
                        items.Add(item);
                    }
                    
                }
                else if (handle is WorkspaceHandle)
                {
                    WorkspaceHandle workspaceHandle = handle as WorkspaceHandle;
                    Component[] components = client.GetComponentsByWorkspace(
                        teamRepository, workspaceHandle.Workspace,
                        new SubProgressMonitor(monitor, 100));

                    // Pending components are keyed by workspace ItemId and appended after the
                    // server's components. For example, 2 fetched components plus 1 pending
                    // component give a 3-item array.
                    if (pendingNewComponents != null && pendingNewComponents.TryGetValue(workspaceHandle.ItemId, out List<Component> newComponentsForWorkspace))
                    {
                        List<Component> componentList = new List<Component>(components.Length + newComponentsForWorkspace.Count);
                        componentList.AddRange(components);
                        componentList.AddRange(newComponentsForWorkspace);
                        components = componentList.ToArray();
                    }

                    foreach (Component component in components)
                    {
                        handle = new ComponentHandle(component, component.ItemId, workspaceHandle);
                        TreeItem item = new TreeItem(
                            component.Name,
                            this.componentImage,
                            parent,
                            handle);
                        item.Add(new UnresolvedChildrenPlaceholderItem(parent));
                        items.Add(item);
                    }
                }
                else
                {
                    string baseName = null;
                    ComponentHandle componentHandle = null;
                    string parentItemId = null;
                    // Passed to GetVersionableForPath as the kind of the parent, whose ItemId is
                    // the workspace's.
                    string workspaceType = "Workspace";

                    if (handle is ComponentHandle)
                    {
                        // A component node stands for the component's root folder, "/". A folder
                        // node carries its own full path.
                        baseName = "/";
                        componentHandle = handle as ComponentHandle;
                        parentItemId = componentHandle.ParentHandle.ItemId;
                    }
                    else
                    {
                        FolderHandle fh = handle as FolderHandle;
                        baseName = fh.Path;
                        componentHandle = fh.Component;
                        parentItemId = fh.Component.ParentHandle.ItemId;
                    }

                    // if path starts with slash and is followed by some other character
                    // we need to escape the path before making rest call
                    string normalizedPath = baseName;
                    // Escapes each character of the path and then restores the separators, so "/my
                    // dir/sub" becomes "/my%20dir/sub". A path of just "/" is sent as is.
                    if (baseName.StartsWith("/") && baseName.Length > 1)
                    {
                        normalizedPath = System.Uri.EscapeDataString(baseName);
                        normalizedPath = normalizedPath.Replace("%2F", "/");
                    }

                    bool ignoreIgnored = false;
                    Versionable[] existingVersionables = null;

                    // get the folders and files that already exist from the service
                    if (!handle.ItemId.Equals(NEW_FOLDER))
                    {
                        // Returns the versionable at the path; only its Children are used below.
                        var folder = client.GetVersionableForPath(
                                teamRepository,
                                workspaceType,
                                parentItemId,
                                componentHandle.ItemId,
                                normalizedPath,
                                ignoreIgnored,
                                new SubProgressMonitor(monitor, 1)
                            );

                        existingVersionables = folder.Children;
                    }

                    // merge in the pending versionables
                    List<Versionable> versionables = new List<Versionable>();

                    if (existingVersionables != null)
                        versionables.AddRange(existingVersionables);

                    // merge the pending folders if there are any for this posix handle
                    Folder pendingFolder = null;
                    // Adds the one folder that was created while this node's children had not been
                    // fetched yet.
                    if (pendingNewFolders != null && pendingNewFolders.TryGetValue(handle, out pendingFolder) && pendingFolder != null)
                    {
                        versionables.Add(pendingFolder);
                    }

                    // now create the items for the merged set of versionables
                    if (versionables != null)
                    {
                        // only add items for folders
                        foreach (Versionable v in versionables)
                        {
                            string path = null;
                            if (baseName.Equals("/"))
                            {
                                // Builds each child's full path: "/" plus "src" gives "/src", and
                                // "/src" plus "lib" gives "/src/lib".
                                path = baseName + v.Name;
                            }
                            else
                            {
                                path = baseName + "/" + v.Name;
                            }

                            // Items that are not folders, such as files, get no tree item.
                            if (FOLDER_TYPE.Equals(v.TypeName))
                            {
                                Folder folder = v as Folder;
                                // The folder handle keeps this node's handle as its parent, and
                                // the component handle as a shortcut for finding the workspace
                                // later.
                                FolderHandle folderHandle = new FolderHandle(folder, v.ItemId, path, handle, componentHandle);
                                TreeItem item = new TreeItem(v.Name, this.folderImage, parent, folderHandle);
                                item.Add(new UnresolvedChildrenPlaceholderItem(parent));
                                items.Add(item);
                            }
                        }
                    }
                }
                return items;
            }
            finally
            {
                // Always ends the monitor, including after the early return or an exception.
                monitor.Done();
            }
        }

        /// <summary>
        /// Stores the repository as the wizard's target and replaces the tree with a new root. The
        /// root's placeholder child lets the children computer load the workspaces, which it starts
        /// doing right away.
        /// </summary>
        private void RefreshWorkspaceList(ITeamRepository repository)
        {
            if (this.pendingChildrenComputer != null)
            {
                wizardOutput.Repository = repository;

                // Assigning through the property (not the field) raises PropertyChanged, so the
                // tree view rebinds to the new root.
                WorkspaceRoot = new TreeItem(
                                    ROOT_NODE, null, null, null);
                WorkspaceRoot.Add(new UnresolvedChildrenPlaceholderItem(WorkspaceRoot));
                this.pendingChildrenComputer.StartPendingChildrenComputation(WorkspaceRoot);
            }
        }

        /// <summary>
        /// Clears the unused half of the output first. It then picks the next page: the stream page
        /// for a new workspace, the project page when there are several share roots, and otherwise
        /// the ignores review.
        /// </summary>
        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            
            FinalizePageOutput();

            OverridePageFunction toPage;

            if (NewWorkspaceRadio.IsChecked == true)
            {
                toPage = new SelectStreamPage(this.wizardInput, this.wizardOutput);
            }
            else
            {
                // select the projects or review the ignores
                if (wizardInput.ShareRoots.Count > 1)
                {
                    toPage = new SelectProjectsPage(wizardInput, wizardOutput);
                }
                else
                {
                    toPage = new ReviewIgnoresPage(this.wizardInput, this.wizardOutput);
                }                
            }

            // Passes the next page's final result back up through this page's own return.
            toPage.OverrideReturn += new ReturnEventHandler<WizardReturnEventArgs>(this.wizardPage_Return);

            this.NavigationService.Navigate(toPage);        
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {            
            CancelShare();            
        }

        /// <summary>
        /// Ends the wizard from this page with a Canceled result and no output.
        /// </summary>
        private void CancelShare()
        {
            // return now, we don't want to go to the next wizard page
            WizardReturnEventArgs returnargs = new WizardReturnEventArgs(WizardResult.Canceled, null);
            this.OverrideOnReturn(new ReturnEventArgs<WizardReturnEventArgs>(returnargs));

        }

        /// <summary>
        /// Forwards a later page's result unchanged, so the caller of this page receives it.
        /// </summary>
        public void wizardPage_Return(object sender, ReturnEventArgs<WizardReturnEventArgs> e)
        {
            this.OverrideOnReturn(e);
        }

        /// <summary>
        /// Event handler for when a tree view item state changes.
        /// </summary>
        /// <param name="sender">the event sender</param>
        /// <param name="e">the routed event arguments</param>
        public void TreeViewItem_Selected(object sender, RoutedEventArgs e)
        {
            // sender is the TreeView itself. The method enables buttons according to the kind of
            // node selected, and for a component or folder it also records the workspace,
            // component and folder in the output.
            TreeView treeview = sender as TreeView;
            TreeItem item = treeview.SelectedItem as TreeItem;

            if (item != null)
            {
                Handle handle = item.Handle as Handle;

                if (handle != null)
                {
                    if (handle is ComponentHandle)
                    {
                        ComponentHandle treeComponentHandle = handle as ComponentHandle;
                        Component component = treeComponentHandle.Component;

                        // A component node can be continued from only if it holds a Component. The
                        // new-component button is enabled only when it does not.
                        ActionButton.IsEnabled = (component != null);
                        newComponentButton.IsEnabled = component == null;
                        newFolderButton.IsEnabled = true;

                        if (component != null)
                        {
                            wizardOutput.Component = component;
                            WorkspaceHandle workspaceHandle = treeComponentHandle.ParentHandle as WorkspaceHandle;
                            wizardOutput.Workspace = workspaceHandle.Workspace;
                            // Choosing a component node directly means sharing at the component
                            // root, so any earlier folder choice is cleared.
                            wizardOutput.Folder = null;
                            wizardOutput.NewFolderPath = null;
                            
                        }
                    }
                    else if (handle is FolderHandle)
                    {
                        FolderHandle treeFolderHandle = handle as FolderHandle;
                        Component component = treeFolderHandle.Component.Component;

                        ActionButton.IsEnabled = (component != null);
                        newComponentButton.IsEnabled = false;
                        newFolderButton.IsEnabled = true;

                        if (component != null)
                        {
                            // Only a folder created on this page reports its path as
                            // NewFolderPath. An existing folder leaves that value null and is
                            // passed through Folder.
                            if (treeFolderHandle.ItemId.Equals(NEW_FOLDER))
                            {
                                wizardOutput.NewFolderPath = treeFolderHandle.Path;
                            }
                            else
                            {
                                wizardOutput.NewFolderPath = null;
                            }
                            wizardOutput.Folder = treeFolderHandle.Folder;
                            wizardOutput.Component = component;
                            // The workspace comes from the component handle's parent, which
                            // PopulateInBackground and newComponentButton_Click always set to a
                            // WorkspaceHandle.
                            WorkspaceHandle workspaceHandle = treeFolderHandle.Component.ParentHandle as WorkspaceHandle;
                            wizardOutput.Workspace = workspaceHandle.Workspace;
                        }
                    }
                    else if (handle is WorkspaceHandle)
                    {
                        // A workspace node is not a valid target by itself; it only allows adding
                        // a component.
                        newComponentButton.IsEnabled = true;
                        newFolderButton.IsEnabled = false;
                        ActionButton.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Set while the handler puts the previous selection back, so that the re-entered handler
        /// skips the login and tree refresh.
        /// </summary>
        private bool programmatic = false;
        /// <summary>
        /// The action button's enabled state saved when switching to the new-workspace option, and
        /// restored when switching back to the tree.
        /// </summary>
        private bool previousenabled = false;
        /// <summary>
        /// Event handler for changes to the selection of the repository connections combo box.
        /// </summary>
        /// <param name="sender">the item that caused this event</param>
        /// <param name="e">the event arguments</param>
        private void connectionCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only if the combo shows more than one repository, because we don't want to pop up a login page for the first entry
            if (RepositoryListSource.Count == 1)
            {
                // Does nothing while the list holds a single entry.
                return;
            }

            ITeamRepository repository = connectionCombo.SelectedItem as ITeamRepository;

            if (repository != null)
            {
                // the dummy entry creates a new repository connection
                if (repository is DummyTeamRepository)
                {
                    // The dummy is kept so that its position can be found after a new connection
                    // has been created.
                    ITeamRepository dummyRepo = repository;
                    repository = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    if (repository == null)
                    {
                        // User cancelled the repository selection dialog, send selection back to where it was before
                        if (e.RemovedItems.Count == 0)
                        {
                            // With no previous selection to restore, the combo is left with
                            // nothing selected.
                            connectionCombo.SelectedIndex = -1;
                        }
                        else
                        {
                            programmatic = true;
                            // Reselecting the old item raises this handler again. Because
                            // programmatic is true, that nested call only updates
                            // wizardOutput.Repository.
                            connectionCombo.SelectedItem = e.RemovedItems[0];
                            programmatic = false;                            
                        }
                        return;
                    }

                    // The new connection goes in front of the dummy, which stays last. For
                    // example, [A, Dummy] has idx 1 and becomes [A, New, Dummy], and index 1 is
                    // then selected.
                    int idx = RepositoryListSource.IndexOf(dummyRepo);
                    RepositoryListSource.Insert(idx, repository);

                    connectionCombo.SelectedIndex = idx;
                    connectionCombo.SelectedItem = repository;
                }
                else
                {
                    wizardOutput.Repository = repository;
                }

                if (programmatic == false)
                {
                    // A connection that is already logged in loads its workspaces at once.
                    // Otherwise the tree is cleared until loginButton_Click succeeds.
                    if (repository.State == TeamRepositoryState.LOGGED_IN)
                    {
                        loginButton.IsEnabled = false;

                        RefreshWorkspaceList(repository);
                    }
                    else
                    {
                        loginButton.IsEnabled = true;
                        WorkspaceRoot = null;
                    }

                    // In tree mode a change of repository always disables the action button until
                    // a new node is selected. The saved state is reset so it does not come back
                    // later.
                    if (NewWorkspaceRadio.IsChecked == false)
                    {
                        previousenabled = false;
                        ActionButton.IsEnabled = previousenabled;
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for the login button's click event.
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">the routed event arguments</param>
        private void loginButton_Click(object sender, RoutedEventArgs e)
        {
            // Logs in to the selected connection. On success the workspace tree is loaded. On a
            // login error the repository's message is shown. In any other case nothing changes.
            ITeamRepository repository = connectionCombo.SelectedItem as ITeamRepository;

            if (repository != null)
            {
                // log in
                CommonLoginUtils.Login(this, repository);

                if (repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    loginButton.IsEnabled = false;

                    // populate the workspace list
                    RefreshWorkspaceList(repository);
                    return;
                }
                if (repository.ErrorState == TeamRepositoryErrorState.LOGIN_ERROR)
                {
                    MessageDialog.SimpleErrorMessage(this.Parent, SCMUILibraryResources.LOGIN_ERROR_TITLE, repository.ErrorMessage);
                    return;
                }
            }
        }

        /// <summary>
        /// Adds a component that is not yet saved under the selected workspace, or next to the
        /// selected component. If that node's children have not been fetched, the component is only
        /// queued and appears once the node is expanded.
        /// </summary>
        private void newComponentButton_Click(object sender, RoutedEventArgs e)
        {
            TreeItem selectedItem = WorkspaceTreeView.SelectedItem as TreeItem;

            if (selectedItem != null)
            {
                Handle selectedHandle = selectedItem.Handle as Handle;
                if (!(selectedHandle is WorkspaceHandle) && !(selectedHandle is ComponentHandle))
                {
                    // should not happen, but do nothing if the selected item is neither a Workspace or a Component
                    return;
                }

                WorkspaceHandle selectedWorkspaceHandle = null;
                // For a component node, the workspace is that node's parent handle.
                if (selectedHandle is WorkspaceHandle)
                    selectedWorkspaceHandle = selectedHandle as WorkspaceHandle;
                else
                    selectedWorkspaceHandle = selectedHandle.ParentHandle as WorkspaceHandle;
                    
                // ask the user for the name of the new component
                ComponentInput input = new ComponentInput(SCMUILibraryResources.NEW_COMPONENT_INPUT);
                InputDialog idiaglog = new InputDialog(sender as DependencyObject, 
                                                    SCMUILibraryResources.NEWCOMPONENTNAME_DIALOG_TITLE,
                                                    SCMUILibraryResources.ENTER_COMPONENT_NAME,
                                                    input);
                WPFUtil.ShowModalDialog(idiaglog);
                
                // An empty or missing name ends the method without any change.
                if (idiaglog.Result != null && idiaglog.Result.Length > 0)
                {
                    Component newComponent = new Component();
                    newComponent.Name = idiaglog.Result;
                    newComponent.ItemId = NEW_COMPONENT;
                    newComponent.StateId = NEW_COMPONENT;
                    
                    // Adding the item now, next to an unresolved placeholder, would be lost when
                    // the real children are fetched; so the component is queued under its
                    // workspace's ItemId.
                    if (PendingChildrenComputer.HasUnresolvedChildren(selectedItem))
                    {
                        if (pendingNewComponents == null)
                        {
                            pendingNewComponents = new Dictionary<string, List<Component>>();
                        }

                        if (!pendingNewComponents.TryGetValue(selectedWorkspaceHandle.Workspace.ItemId, out List<Component> newComponentsForWorkspace))
                        {
                            newComponentsForWorkspace = new List<Component>(1);
                            pendingNewComponents.Add(selectedWorkspaceHandle.Workspace.ItemId, newComponentsForWorkspace);
                        }
                        newComponentsForWorkspace.Add(newComponent);
                        return;
                    }

                    // This branch runs only when the node's children are already loaded, so the
                    // item is added straight into the tree.
                    TreeItem newTreeItem = new TreeItem(idiaglog.Result, this.componentImage, selectedItem);
                    newTreeItem.Handle = new ComponentHandle(newComponent, newComponent.ItemId, selectedWorkspaceHandle);
                    selectedItem.Add(newTreeItem);
                }
            }
        }

        /// <summary>
        /// Adds a folder that is not yet saved under the selected component or folder. Its path is
        /// the parent's path plus the name, for example "/src" plus "lib" gives "/src/lib", or
        /// "/lib" directly under a component. Only one such folder is kept per parent.
        /// </summary>
        private void newFolderButton_Click(object sender, RoutedEventArgs e)
        {
            TreeItem selectedItem = WorkspaceTreeView.SelectedItem as TreeItem;

            if (selectedItem != null)
            {
                Handle selectedHandle = selectedItem.Handle as Handle;
                if (!(selectedHandle is ComponentHandle) && !(selectedHandle is FolderHandle))
                {
                    // should not happen, but do nothing
                    return;
                }

                ComponentHandle selectedComponentHandle = null;
                if (selectedHandle is ComponentHandle)
                {
                    selectedComponentHandle = selectedHandle as ComponentHandle;
                }
                else
                {
                    FolderHandle folderHandle = selectedHandle as FolderHandle;
                    selectedComponentHandle = folderHandle.Component;
                }

                // ask the user for the name of the new folder
                FolderInput input = new FolderInput(SCMUILibraryResources.NEW_FOLDER_INPUT);
                InputDialog idiaglog = new InputDialog(sender as DependencyObject,
                                                    SCMUILibraryResources.NEW_FOLDER_NAME_DIALOG_TITLE,
                                                    SCMUILibraryResources.ENTER_FOLDER_NAME,
                                                    input);
                WPFUtil.ShowModalDialog(idiaglog);

                if (idiaglog.Result != null && idiaglog.Result.Length > 0)
                {
                    Folder newFolder = new Folder();
                    newFolder.Name = idiaglog.Result;
                    newFolder.ItemId = NEW_FOLDER;
                    newFolder.StateId = NEW_FOLDER;
                    // Setting the folder type lets PopulateInBackground show this folder when it
                    // is merged in later.
                    newFolder.TypeName = FOLDER_TYPE;

                    string folderPath = null;
                    if (selectedHandle is ComponentHandle)
                    {
                        folderPath = "/" + newFolder.Name;
                    }
                    else
                    {
                        FolderHandle selectedFolderHandle = selectedHandle as FolderHandle;
                        folderPath = selectedFolderHandle.Path + "/" + newFolder.Name;
                    }

                    if (PendingChildrenComputer.HasUnresolvedChildren(selectedItem))
                    {
                        if (pendingNewFolders == null)
                        {
                            pendingNewFolders = new Dictionary<Handle, Folder>();
                        }

                        // The folder is queued under this exact Handle instance and replaces any
                        // folder queued earlier for it.
                        pendingNewFolders[selectedHandle] = newFolder;
                        return;
                    }

                    // Is there still a NEW_FOLDER placeholder, if yes, remove it
                    TreeItem placeholder = null;
                    // Any earlier unsaved folder under this node is removed, so the parent ends up
                    // with at most one new folder.
                    foreach (TreeItem item in selectedItem)
                    {
                        Handle handle = item.Handle as Handle;
                        if (handle != null && handle.ItemId.Equals(NEW_FOLDER))
                        {
                            placeholder = item;
                        }
                    }

                    if (placeholder != null)
                    {
                        selectedItem.Remove(placeholder);
                    }

                    TreeItem newTreeItem = new TreeItem(idiaglog.Result, this.folderImage, selectedItem);
                    newTreeItem.Handle = new FolderHandle(newFolder, newFolder.ItemId, folderPath, selectedHandle, selectedComponentHandle);
                    selectedItem.Add(newTreeItem);
                }
            }
        }
        
        /// <summary>
        /// Returns Finished with the completed output directly, without any later page. The share
        /// roots are copied over from the input first.
        /// </summary>
        private void finishButton_Click(object sender, RoutedEventArgs e)
        {
            
            // finalize the page output
            FinalizePageOutput();

            // finally copy the share roots into the output object
            wizardOutput.ShareRoots = wizardInput.ShareRoots;

            WizardReturnEventArgs returnargs = new WizardReturnEventArgs(WizardResult.Finished, wizardOutput);
            this.OverrideOnReturn(new ReturnEventArgs<WizardReturnEventArgs>(returnargs));
        }
        

        /// <summary>
        /// Event handler for changing the radio check box group.
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">the routed event arguments</param>
        private void NewWorkspaceRadio_CheckChanged(object sender, RoutedEventArgs e)
        {
            // Switches between the new-workspace text box and the tree, and saves or restores the
            // action button's enabled state to match.
            bool newWorkspaceChecked = ((RadioButton)sender).IsChecked.Value;

            NewWorkspaceTextBox.IsEnabled = newWorkspaceChecked;
            WorkspaceTreeView.IsEnabled = !newWorkspaceChecked;

            if (newWorkspaceChecked)
            {
                NewWorkspaceTextBox.Focus();
            }

            if (newWorkspaceChecked)
            {
                previousenabled = ActionButton.IsEnabled;
                updateNewWorkspaceEnablements();
            }
            else
            {
                // In tree mode nextButton starts out disabled; the restored action button may be
                // nextButton itself and so re-enable it.
                nextButton.IsEnabled = false;
                ActionButton.IsEnabled = previousenabled;
            }
        }

        /// <summary>
        /// Event handler for the text changed event of the new Workspace textbox.
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">the text changed event arguments</param>
        private void NewWorkspaceTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            updateNewWorkspaceEnablements();
        }

        /// <summary>
        /// See if the nextButton should be enabled. This depends on whether the NewWorkspece button is checked. If it is, then nextButton is enabled when
        /// there is text in the input box and there is a valid repository selected (is logged in). The finish button is always disabled when NewWorkspace
        /// is checked. If it isn't checked, then most of the work is handled by TreeViewItem_Selected.
        /// </summary>
        private void updateNewWorkspaceEnablements()
        {
            // Also writes the current text to NewWorkspace each time. FinalizePageOutput later
            // clears it if the tree option is used instead.
            ITeamRepository repository = connectionCombo.SelectedItem as ITeamRepository;
            if (NewWorkspaceTextBox.Text.Length > 0 && repository != null && repository.State == TeamRepositoryState.LOGGED_IN)
            {
                nextButton.IsEnabled = true;
            }
            else
            {
                nextButton.IsEnabled = false;
            }

            finishButton.IsEnabled = false;
            wizardOutput.NewWorkspace = NewWorkspaceTextBox.Text;
        }

        /// <summary>
        /// Whenever the login button's enabled state changes, the NewWorkspaceRadio flags need to be tested
        /// because they may need an update.
        /// </summary>
        /// <param name="sender">delegating</param>
        /// <param name="e">delegating</param>
        private void Login_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // ignore extraneous calls, because <code>NewWorkspaceRadio</code> isn't setup, yet            
            if (NewWorkspaceRadio != null)
            {
                // A login or logout changes the repository state, and nextButton depends on that
                // state in new-workspace mode.
                if (NewWorkspaceRadio.IsChecked == true)
                {
                    updateNewWorkspaceEnablements();
                }
            }
        }

        /// <summary>
        /// Looks at the page inputs and decides the desired output from the page.
        /// </summary>
        private void FinalizePageOutput()
        {
            // Keeps only one kind of output: a new workspace name clears any tree choice, and a
            // tree choice clears the new workspace name.
            if (NewWorkspaceRadio != null)
            {
                // make sure we're not using the old workspace
                if (NewWorkspaceRadio.IsChecked == true)
                {
                    wizardOutput.Workspace = null;
                    wizardOutput.Component = null;
                    wizardOutput.Folder = null;
                }
                else
                {
                    // the tree selection is used, so no new workspace is requested
                    wizardOutput.NewWorkspace = null;
                }
            }
        }

        /// <summary>
        /// Sharing a single file ends on this page, so Finish acts as the main button; in every
        /// other case it is Next.
        /// </summary>
        private Button ActionButton
        {
            get {

                if (wizardInput.ShareType == ShareTypes.FILE && wizardInput.ShareRoots.Count == 1)
                {
                    return finishButton;
                }
                        

                return nextButton;
            
            }       
        }

        /// <summary>
        /// Tree node identity. ItemId is the repository item id (or "new" for unsaved items), and
        /// ParentHandle points to the enclosing node's handle. Equality is reference equality,
        /// which pendingNewFolders relies on.
        /// </summary>
        private class Handle
        {
            public Handle ParentHandle { get; set; }
            public string ItemId { get; set; }

            public Handle(string ItemId, Handle parent)
            {
                this.ItemId = ItemId;
                this.ParentHandle = parent;
            }
        }

        /// <summary>
        /// A workspace node. It is always top level, so its ParentHandle is null.
        /// </summary>
        private class WorkspaceHandle : Handle
        {            
            public Workspace Workspace { get; set; }            

            public WorkspaceHandle(Workspace workspace, string ItemId)
                : base(ItemId, null)
            {
                Workspace = workspace;
            }
        }

        /// <summary>
        /// A component node. Its ParentHandle is the WorkspaceHandle it belongs to.
        /// </summary>
        private class ComponentHandle : Handle
        {
            public Component Component { get; set; }

            public ComponentHandle(Component component, string ItemId, Handle parent)
                : base(ItemId, parent)
            {
                Component = component;
            }
        }

        /// <summary>
        /// A folder node. Path is its full path within the component, starting with "/".
        /// ParentHandle is the component or folder node above it, and Component leads directly to
        /// the owning component.
        /// </summary>
        private class FolderHandle : Handle
        {
            public Folder Folder { get; set; }

            public string Path { get; set; }

            public ComponentHandle Component { get; set; }

            public FolderHandle(Folder folder, string ItemId, string path, Handle parent, ComponentHandle component)
                : base(ItemId, parent)
            {
                Folder = folder;
                Path = path;
                Component = component;
            }
        }

        /// <summary>
        /// Validation model for the component name in InputDialog. Only the "Value" column is
        /// checked, and a null or whitespace-only name returns the error message. Error is always
        /// null.
        /// </summary>
        public class ComponentInput : IValidateableInput, IDataErrorInfo
        {
            #region Constants

            private const String VALUE_COLUMN = "Value";

            #endregion

            #region Private Variables

            private String _value;

            #endregion

            #region Constructors

            public ComponentInput(String value)
            {
                _value = value;
            }

            #endregion

            #region Properties

            public String Value
            {
                get
                {
                    return _value;
                }

                set
                {
                    _value = value;
                }
            }

            #endregion

            #region IDataErrorInfo Members

            public string Error
            {
                get
                {
                    return null;
                }
            }

            public string this[string columnName]
            {
                get
                {
                    string result = null;

                    // Any other column name returns null, meaning no error.
                    if (columnName == VALUE_COLUMN)
                    {
                        if ((Value == null) || (Value.Trim() == string.Empty))
                        {
                            result = SCMUILibraryResources.PLEASE_ENTER_COMPONENT_NAME;
                        }
                    }

                    return result;
                }
            }

            #endregion
        }

        /// <summary>
        /// Validation model for the folder name, with the same rules as ComponentInput but its own
        /// error message.
        /// </summary>
        public class FolderInput : IValidateableInput, IDataErrorInfo
        {
            #region Constants

            private const String VALUE_COLUMN = "Value";

            #endregion

            #region Private Variables

            private String _value;

            #endregion

            #region Constructors

            public FolderInput(String value)
            {
                _value = value;
            }

            #endregion

            #region Properties

            public String Value
            {
                get
                {
                    return _value;
                }

                set
                {
                    _value = value;
                }
            }

            #endregion

            #region IDataErrorInfo Members

            public string Error
            {
                get
                {
                    return null;
                }
            }

            public string this[string columnName]
            {
                get
                {
                    string result = null;

                    // Only the "Value" column is validated; any other name reports no error.
                    if (columnName == VALUE_COLUMN)
                    {
                        if ((Value == null) || (Value.Trim() == string.Empty))
                        {
                            result = SCMUILibraryResources.PLEASE_ENTER_FOLDER_NAME;
                        }
                    }

                    return result;
                }
            }

            #endregion
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised when WorkspaceRoot is assigned, so bindings to the tree root refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given property name; with no subscribers it does nothing.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
