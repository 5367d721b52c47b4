/*
 * Drives a wizard page that shows a repository workspace's components as a checkbox tree, lets the
 * user pick whole components or single folders, and writes the choice, the sandbox subfolder and
 * the timestamp option into the shared LoadWizardData. The constructor first fetches workspace
 * details in the background to fill the subfolder controls, and only when that finishes does the
 * PendingChildrenComputer start filling the tree, calling PopulateInBackground on a pool thread
 * for components under the root and for folders under folder nodes. LoadRepositoryCheckStrategy
 * makes a checked node exclusive of its subtree and marks its ancestors partially checked, so
 * GetCheckedElements and CollectCheckedFolders read a checked node as "load all of this" and a
 * partial one as "look inside". Check changes, Next and Finish rebuild FoldersToLoad through
 * GetFoldersInComponent, and check changes and Finish also run data.ValidateLoad to decide which
 * button is enabled or whether the wizard may finish.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.status;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.repository;
using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace {
    /**
     * Wizard page to select folders to load into a repository workspace sandbox.
     */
    public partial class LoadRepositoryWorkspacePageFn2 : Page {

        /// <summary>
        /// Shared wizard state; this page reads the repository, workspace and load option from it
        /// and writes FoldersToLoad, SandboxSubfolder and PreserveFileTimestamps back.
        /// </summary>
        private readonly LoadWizardData data;
        /// <summary>
        /// One strategy instance is handed to every checkbox item, so all nodes follow the same
        /// checked and partial rules defined in LoadRepositoryCheckStrategy.
        /// </summary>
        private readonly LoadRepositoryCheckStrategy allItemsCheckStrategy;
        /// <summary>
        /// Top of the tree, created without a handle; PopulateInBackground uses that null handle to
        /// tell that component nodes are wanted.
        /// </summary>
        private readonly TreeItem root;
        /// <summary>
        /// Static, so it is shared by all instances of the page; the constructor resets it and
        /// ChildrenAdded sets it once children arrive, and until then check changes do not refresh
        /// the buttons.
        /// </summary>
        private static bool uiLoaded;
        /// <summary>
        /// Keeps EnableDisableButtons from starting another ValidateLoad while one is still running
        /// on this page.
        /// </summary>
        private bool validationCalled;

        /**
         * Constructor.
         */
        public LoadRepositoryWorkspacePageFn2(LoadWizardData data) {
            this.data = data;
            InitializeComponent();
            // Both buttons stay disabled until something is checked and validation has run.
            _Button_Next.IsEnabled = false;
            _Button_Finish.IsEnabled = false;

            // Only the folder-browsing mode keeps the existing summary text; every other mode
            // shows the top-level-folder summary.
            if (data.LoadOperation != LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD) {
                this.PanelSummary.Text = SCMUILibraryResources.TOP_LEVEL_FOLDER_LOAD_SUMMARY;
            }
            // Reset for each new page because the static field may still be true from an earlier
            // page.
            uiLoaded = false;
            allItemsCheckStrategy = new LoadRepositoryCheckStrategy(this.Dispatcher);

            // Populate the tree view in the background, adding items as they are computed 

            PendingChildrenComputer pendingChildrenComputer =
                new PendingChildrenComputer(this.Dispatcher);
            // Children of each node are computed by PopulateInBackground on a pool thread rather
            // than on the UI thread.
            pendingChildrenComputer.ChildrenProviders +=
                new PendingChildrenComputer.GetChildrenInBackground(PopulateInBackground);
            // Fires after computed children are added, which marks the tree as loaded and
            // refreshes the buttons.
            pendingChildrenComputer.ChildrenAdded +=
                new EventHandler(ChildrenAdded);

            // Create the root node with a placeholder for its pending children
            root = new TreeItem("Root", null, null, null);
            // The placeholder stands for the root's children until they have been computed.
            root.Add(new UnresolvedChildrenPlaceholderItem(root));
            this.DataContext = root;

            // Tree population is started from this call's completion callback, so it waits until
            // the workspace details have been fetched or have failed.
            PopulateWorkspaceData(pendingChildrenComputer);
        }

        /// <summary>
        /// After this runs, check changes start to refresh the buttons through OnCheckStateChanged.
        /// </summary>
        private void ChildrenAdded(object sender, EventArgs e) {
            uiLoaded = true;
            EnableDisableButtons();
        }

        /**
         * Handles CheckBox state changed on the tree elements to enable/disable the
         * Finish button as appropriate.  Note that if a Checkbox is changed programmatically, this
         * method executes even before the control has been fully initialized - don't try to
         * access any of the UI controls until Load() has been called.
         */
        private void OnCheckStateChanged(object sender, EventArgs e) {
            if (uiLoaded) {
                // Queued rather than run inline, so the tree is read after the current handler
                // returns; several changes in a row each queue their own refresh.
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(EnableDisableButtons));
            }
        }

        private void EnableDisableButtons() {
            // Rebuilt from the tree on every call; nothing is cached between calls.
            Dictionary<ComponentInfo, List<FolderInfo>> checkedElements =
                new Dictionary<ComponentInfo, List<FolderInfo>>();
            GetCheckedElements(checkedElements);

            // The data is updated even when nothing is checked, which leaves FoldersToLoad as an
            // empty array.
            data.FoldersToLoad = GetFoldersInComponent(checkedElements);
            data.SandboxSubfolder = GetSandboxSubfolder();

            // Zero entries means no component contributed any folder, so there is nothing to load.
            if (checkedElements.Count == 0) {
                _Button_Next.IsEnabled = false;
                _Button_Finish.IsEnabled = false;
            } else {
                // Validation is skipped before the tree has loaded and while an earlier
                // ValidateLoad is still running; the buttons then keep their current state.
                if (uiLoaded && !validationCalled) {
                    validationCalled = true;

                    // A true result enables only Finish, false enables only Next, and null
                    // disables both.
                    bool? result = data.ValidateLoad(this);

                    // Cleared as soon as the call returns, so the next check change can validate
                    // again.
                    validationCalled = false;
                    if (!result.HasValue) {
                        _Button_Finish.IsEnabled = false;
                        _Button_Next.IsEnabled = false;
                    } else {
                        _Button_Finish.IsEnabled = result.Value;
                        _Button_Next.IsEnabled = !result.Value;
                    }
                }
            }
        }

        /**
         * Called on a thread pool thread to get the children of a node.
         */
        private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor) {
            // Only the root is created here without a handle, so a null handle means component
            // nodes are needed; any other node must carry a FolderInfo or GetFolders throws.
            if (parent.Handle == null) {
                return GetWorkspaces(parent, monitor);
            } else {
                return GetFolders(parent, monitor);
            }
        }

        /// <summary>
        /// Returns one checkbox node per component; unless only component roots are loaded, each
        /// component's top-level folders are fetched right away and attached as its children.
        /// </summary>
        private List<TreeItem> GetWorkspaces(TreeItem parent, IProgressMonitor monitor) {
            List<TreeItem> result = new List<TreeItem>();
            ScmClient rtcClient = ScmClient.DefaultInstance;
            // Ten units of work: five for fetching the component list and five shared across the
            // per-component folder lookups.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LoadRepositoryWorkspacePageFn2_operation_compute_workspace_children, 10);
            try {
                Uri imageUri = SCMImageCollection.GetImageUri("compont_unld_obj.gif");

                Component[] components;
                // With no initial component ids every component of the workspace is listed;
                // otherwise only the given ones.
                if (data.InitialComponentItemIds == null || data.InitialComponentItemIds.Length == 0) {
                    components = rtcClient.GetComponentsByWorkspace(data.Repository, data.WorkspaceItemId,
                                                                    new SubProgressMonitor(monitor, 5));
                } else {
                    components =
                        rtcClient.GetComponentsByIdsFromWorkspace(data.Repository, data.WorkspaceItemId,
                                                                  data.InitialComponentItemIds,
                                                                  new SubProgressMonitor(monitor, 5));
                }

                SubProgressMonitor childrenMonitor = new SubProgressMonitor(monitor, 5);
                // One unit per component; in COMPONENT_ROOTS mode no lookup consumes these units.
                childrenMonitor.BeginWork(SCMUILibraryResources.LoadRepositoryWorkspacePageFn2_operation_compute_root_folders, components.Length);

                foreach (Component component in components) {
                    ComponentInfo componentInfo =
                        new ComponentInfo(component.ItemId, component.Name, component.RootFolder.ItemId);
                    CheckboxTreeItem item = new CheckboxTreeItem(component.Name, imageUri, parent, componentInfo, true,
                                                                 allItemsCheckStrategy);
                    item.CheckStateChanged += OnCheckStateChanged;
                    // In COMPONENT_ROOTS mode a component node gets no children, so only whole
                    // components can be selected.
                    if (data.LoadOperation != LoadWizardData.LoadRepoOption.COMPONENT_ROOTS) {
                        try {
                            // Reads the component's root folder through the path "/" to list its
                            // top-level entries.
                            ScmVersionable root1 = rtcClient.GetVersionableForPath(data.Repository, "Workspace", data.WorkspaceItemId,
                                                                                   component.ItemId, "/", false, new SubProgressMonitor(childrenMonitor, 1));
                            if (root1.Children != null) {
                                Uri folderImageUri = SCMImageCollection.GetImageUri("folder_obj.gif");
                                foreach (Versionable childItem in root1.Children) {
                                    // Only folders become nodes; files and other versionable types
                                    // are left out of the tree.
                                    if (childItem.TypeName == "com.ibm.team.scm.Folder") {
                                        FolderInfo folderInfo = new FolderInfo(component.ItemId, childItem.ItemId);
                                        CheckboxTreeItem folderItem = new CheckboxTreeItem(childItem.Name,
                                                                                           folderImageUri, item,
                                                                                           folderInfo, true,
                                                                                           allItemsCheckStrategy);
                                        folderItem.CheckStateChanged += OnCheckStateChanged;
                                        if (data.LoadOperation == LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD) {
                                            // In browse mode each folder gets a placeholder so its
                                            // subfolders can be computed later by GetFolders; in
                                            // other modes the tree stops at the top-level folders.
                                            folderItem.Add(new UnresolvedChildrenPlaceholderItem(parent));
                                        }
                                        item.Add(folderItem);
                                    }
                                }
                            }
                            // A component without folders starts unchecked; one with folders
                            // starts partially checked (null), which GetCheckedElements reads as
                            // "collect the checked folders beneath".
                            if (item.SubItems.Count == 0) {
                                item.IsChecked = false;
                            } else {
                                item.IsChecked = null;
                            }
                        } catch (Exception e) {
                            // A failure for one component is shown as an error child and traced;
                            // the loop goes on with the next component, and this component node is
                            // still returned.
                            item.Add(new ExceptionPlaceholderItem(parent, e));
                            RTCTrace.Msg(TraceLevel.Warning, "Exception while getting component children: " + e);
                        }
                    }
                    result.Add(item);
                }
                childrenMonitor.Done();
            } finally {
                // Runs even when fetching the component list throws; the exception then goes on to
                // the caller.
                monitor.Done();
            }
            return result;
        }

        /// <summary>
        /// Computes the subfolders of a folder node in browse mode; the parent must carry a
        /// FolderInfo.
        /// </summary>
        private List<TreeItem> GetFolders(TreeItem parent, IProgressMonitor monitor) {
            List<TreeItem> result = new List<TreeItem>();
            ScmClient rtcClient = ScmClient.DefaultInstance;
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LoadRepositoryWorkspacePageFn2_operation_compute_folder_children, 10);
            try {
                Uri imageUri = SCMImageCollection.GetImageUri("folder_obj.gif");

                if (parent.Handle is FolderInfo) {
                    FolderInfo folderInfo = ((FolderInfo)parent.Handle);
                    ScmVersionable folder =
                        rtcClient.GetFolderVersionableForId(data.Repository,
                                                            "Workspace",
                                                            data.WorkspaceItemId, folderInfo.ComponentItemId, folderInfo.FolderItemId, false,
                                                            new SubProgressMonitor(monitor, 10));
                    if (folder.Children != null) {
                        foreach (Versionable childItem in folder.Children) {
                            if (childItem.TypeName == "com.ibm.team.scm.Folder") {
                                FolderInfo newFolderInfo = new FolderInfo(folderInfo.ComponentItemId, childItem.ItemId);
                                CheckboxTreeItem folderItem = new CheckboxTreeItem(childItem.Name, imageUri, parent,
                                                                                   newFolderInfo, false,
                                                                                   allItemsCheckStrategy);
                                folderItem.CheckStateChanged += OnCheckStateChanged;
                                if (data.LoadOperation == LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD) {
                                    // Each nested folder gets its own placeholder, so browsing can
                                    // continue one level at a time.
                                    folderItem.Add(new UnresolvedChildrenPlaceholderItem(parent));
                                }
                                result.Add(folderItem);
                            }
                        }
                    }
                } else {
                    // Only the root and folder nodes are expected here, because component nodes
                    // receive their children up front in GetWorkspaces.
                    throw new ArgumentException();
                }
            } finally {
                monitor.Done();
            }
            return result;
        }

        /**
         * Collect the checked elements from the tree view.
         */
        private Status GetCheckedElements(Dictionary<ComponentInfo, List<FolderInfo>> result) {
            // Fills result with one entry per component that contributes at least one folder: a
            // fully checked component maps to its root folder alone, a partially checked one to
            // the folders collected from its subtree.
            int foldersIncluded = 0;
            bool hasUnresolvedComponents = false;
            // Only the root's direct children, the component nodes, are examined here; deeper
            // levels go through CollectCheckedFolders.
            foreach (TreeItem item in root) {
                CheckboxTreeItem checkboxItem = item as CheckboxTreeItem;
                if (checkboxItem != null) {
                    // IsChecked is a bool?, so != false takes both fully checked (true) and
                    // partially checked (null) nodes.
                    if (checkboxItem.IsChecked != false) {
                        ComponentInfo componentInfo = checkboxItem.Handle as ComponentInfo;
                        if (componentInfo != null) {
                            List<FolderInfo> folders = new List<FolderInfo>();
                            if (checkboxItem.IsChecked == true) {
                                // The whole component is represented by its root folder, a
                                // single-folder case that GetFoldersInComponent recognizes.
                                FolderInfo folderInfo = new FolderInfo(componentInfo.ComponentItemId, componentInfo.RootFolderId);
                                folders.Add(folderInfo);
                            } else {                            
                                // Don't include the top-level items (in this tree, components) when all items are checked
                                // or when loading folders and the top-level folder is checked - in both cases, we want to load only
                                // the children                                
                                CollectCheckedFolders(checkboxItem, folders);
                            }
                            // A partial component whose folders are all unchecked adds no entry,
                            // so the map never holds an empty folder list.
                            if (folders.Count > 0) {
                                result[componentInfo] = folders;
                            }
                            foldersIncluded += folders.Count;
                        }
                        // Set for any checked or partially checked top-level checkbox, even one
                        // that added no folders.
                        hasUnresolvedComponents = true;
                    }
                }
            }
            // The error status comes back only when no top-level item is checked or partially
            // checked.
            if (hasUnresolvedComponents) {
                return Status.OK;
            } else if (foldersIncluded == 0) {
                return new Status(Severity.ERROR, SCMUILibraryResources.LoadRepositoryWorkspacePageFn2_error_no_folders_selected);
            } else {
                return Status.OK;
            }
        }

        /**
         * Traverse the tree of checkbox items and collect a list of all folders that are checked.
         */
        private void CollectCheckedFolders(CheckboxTreeItem parent, List<FolderInfo> result) {
            // Depth-first: a checked folder is added, and both checked and partial folders are
            // descended into; under the check strategy a checked folder's children are unchecked,
            // so descending into it normally adds nothing more.
            foreach (TreeItem child in parent) {
                CheckboxTreeItem item = child as CheckboxTreeItem;
                if (item != null) {
                    if (item.IsChecked != false) {
                        FolderInfo folderInfo = item.Handle as FolderInfo;
                        // Children without a FolderInfo handle are skipped together with their
                        // subtrees.
                        if (folderInfo != null) {
                            if (item.IsChecked == true) {
                                result.Add(folderInfo);
                            }
                            CollectCheckedFolders(item, result);
                        }
                    }
                }
            }
        }

        /**
         * Traverse the tree of checkbox items and unchecks all the items.
         */
        private void UncheckAllItems(TreeItem parent) {
            // Recursion clears every checkbox descendant through SetCheckedState, not only the top
            // level.
            foreach (TreeItem child in parent) {
                CheckboxTreeItem item = child as CheckboxTreeItem;
                if (item != null) {
                    item.SetCheckedState(false);
                    UncheckAllItems(item);
                }
            }
        }

        /**
         * Check all the items
         */
        private void CheckAllItems(bool check) {
            // Starts from a cleared tree, so selecting and deselecting all both begin from the
            // same state.
            UncheckAllItems(root);
            if (check) {
                // We don't use root.GetChildren here, because this would actually change the root
                // name to "Pending..." if the root children were not yet resolved, which would mean
                // that the items below are not shown until everything resolves, which is not what we
                // want here.
                foreach (TreeItem child in root) {
                    CheckboxTreeItem item = child as CheckboxTreeItem;
                    if (item != null) {
                        // In COMPONENT_ROOTS mode components have no folder children, so the
                        // component itself is checked.
                        if (data.LoadOperation == LoadWizardData.LoadRepoOption.COMPONENT_ROOTS) {
                            item.IsChecked = true;
                        } else if (item.SubItems != null &&
                                item.SubItems.Count > 0) {
                            // Otherwise the component is made partial and each of its already
                            // loaded top-level folders is checked; a component with no loaded
                            // folders stays unchecked.
                            item.IsChecked = null;
                            foreach (TreeItem subChild in item.SubItems) {
                                CheckboxTreeItem subItem = subChild as CheckboxTreeItem;
                                if (subItem != null) {
                                    // The selection thus becomes every top-level folder of the
                                    // component rather than the component root.
                                    subItem.IsChecked = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /**
         * Called when the Next button is clicked. 
         */
        private void OnClickNextButton(object sender, RoutedEventArgs e) {
            Dictionary<ComponentInfo, List<FolderInfo>> checkedElements =
                new Dictionary<ComponentInfo, List<FolderInfo>>();
            // Read fresh from the tree, so the data matches the current checkboxes even if a
            // queued refresh has not run yet.
            GetCheckedElements(checkedElements);
            // convert checkedElements into the informations that we need

            data.FoldersToLoad = GetFoldersInComponent(checkedElements);
            data.SandboxSubfolder = GetSandboxSubfolder();

            // The folders and subfolder are stored before navigating; which third page is shown
            // depends on data.CanContinueLoadAfterPrompt.
            NavigationService.Navigate(data.GetThirdPage(data.CanContinueLoadAfterPrompt));
        }

        /**
         * Called when the Back button is clicked.
         */
        private void OnClickBackButton(object sender, RoutedEventArgs e) {
            NavigationService.GoBack();
        }

        /**
         * Called when the Cancel button is clicked.
         */
        private void OnClickCancelButton(object sender, RoutedEventArgs a) {
            // Cancel reports back through data.OnReturn with the shared data attached; values this
            // page already wrote into it are not reset.
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
        }

        /**
         * Called when the Finish button is clicked.
         */
        private void OnClickFinishButton(object sender, RoutedEventArgs e) {
            // Set before validation; the page finishes only if ValidateLoad returns a non-null
            // result and this flag is still true afterwards.
            data.MultipleSandboxCheckRequired = true;
            bool? result = data.ValidateLoad(this);
            // A false result still finishes here; only a null result or a cleared flag keeps the
            // wizard open.
            if (result != null && data.MultipleSandboxCheckRequired) {
                // convert checkedElements into the informations that we need
                Dictionary<ComponentInfo, List<FolderInfo>> checkedElements =
                    new Dictionary<ComponentInfo, List<FolderInfo>>();
                // Folders are collected after validation, from the tree as it is at that point.
                GetCheckedElements(checkedElements);
                data.FoldersToLoad = GetFoldersInComponent(checkedElements);
                data.SandboxSubfolder = GetSandboxSubfolder();

                data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
            }
        }

        /**
         * Called when the select all button is clicked
         */
        private void OnSelectAllButton(object sender, RoutedEventArgs e) {
            CheckAllItems(true);
            // Finish is enabled directly, without ValidateLoad; the refreshes queued by the check
            // changes inside CheckAllItems may change it again afterwards.
            _Button_Finish.IsEnabled = true;
        }

        /**
         * Called when the deselect all button is clicked
         */
        private void OnDeselectAllButton(object sender, RoutedEventArgs e) {
            // Nothing is left checked, so both navigation buttons are disabled.
            CheckAllItems(false);
            _Button_Finish.IsEnabled = false;
            _Button_Next.IsEnabled = false;
        }

        /// <summary>
        /// Builds a slash-separated path from the component name down through folder names; e.g.
        /// folder b under folder a under component C yields "C/a/b". A folder whose parent is not a
        /// checkbox node, or a node with neither handle type, yields an empty string.
        /// </summary>
        private static string GetFullName(CheckboxTreeItem item) {
            if (item.Handle is FolderInfo) {
                CheckboxTreeItem parent = item.Parent as CheckboxTreeItem;
                if (parent != null) {
                    return GetFullName(parent) + "/" + item.Name;
                }
            } else if (item.Handle is ComponentInfo) {
                return item.Name;
            }
            return String.Empty;
        }

        /// <summary>
        /// Converts the component-to-folders map into one FoldersInComponent per component, in the
        /// dictionary's enumeration order.
        /// </summary>
        private FilesystemClient.FoldersInComponent[] GetFoldersInComponent(
            Dictionary<ComponentInfo, List<FolderInfo>> checkedElements) {
            FilesystemClient.FoldersInComponent[] foldersInComponent =
                new FilesystemClient.FoldersInComponent[checkedElements.Keys.Count];
            int index = 0;
            foreach (ComponentInfo componentInfo in checkedElements.Keys) {
                List<FolderInfo> folders = checkedElements[componentInfo];
                String[] folderItemIds = new string[folders.Count];
                // A single folder equal to the component's root folder means the whole component
                // was checked, so the form with root folder id and component name is used; e.g.
                // [root] takes this branch, while [a, b] becomes a list of the two folder ids.
                if (folders.Count == 1 && componentInfo.RootFolderId != null && componentInfo.RootFolderId.Equals(folders[0].FolderItemId)) {
                    foldersInComponent[index] = new FilesystemClient.FoldersInComponent(
                        componentInfo.ComponentItemId, componentInfo.RootFolderId, componentInfo.ComponentName);
                } else {
                    for (int i = 0; i < folders.Count; i++) {
                        folderItemIds[i] = folders[i].FolderItemId;
                    }
                    foldersInComponent[index] = new FilesystemClient.FoldersInComponent(
                        componentInfo.ComponentItemId, folderItemIds);
                }
                index++;
            }
            return foldersInComponent;
        }

        /*
         * Called when mouse is double clicked on repo folders tree view.
         */
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // Forwards to the shared PendingChildrenComputer handler.
            PendingChildrenComputer.OnMouseDoubleClick(sender, e);
        }

        private void PopulateWorkspaceData(
            PendingChildrenComputer pendingChildrenComputer) {

            // Progress and status of the workspace-details request appear in _StatusMessage.
            var viewer = new EmbeddedProgressViewer(_StatusMessage, true, null);
            OperationRunner<object, WorkspaceDetailsDTO> runner = new OperationRunner<object, WorkspaceDetailsDTO>(viewer);
            // The first delegate performs the request in the background; the second handles the
            // result, error or cancellation when it completes.
            runner.Run(
               (object nullObject, IProgressMonitor monitor) => {
                   try {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GETTING_WORKSPACE_SUBFOLDER, 10);
                        return FilesystemClient.DefaultInstance.GetWorkspaceDetails(this.data.Repository, this.data.WorkspaceItemId, true,
                            new SubProgressMonitor(monitor, 10));
                    } finally {
                        monitor.Done();
                    }
            },
            null,
            (nullObject, result, isCancelled, error) => {
                // A failure is only traced; the subfolder controls are left as they were, and tree
                // loading still starts below.
                if (error != null) {
                    RTCTrace.Exception(error);
                } else if (!isCancelled && result != null) {
                    String subfolder = result.SandboxSubfolder;
                     // With no stored subfolder, the workspace's default-subfolder setting
                     // decides; an empty stored subfolder turns the option off, and any other
                     // value turns it on.
                     this._Use_Subfolder.IsChecked = (subfolder == null ? result.UseDefaultSandboxSubfolder : !String.Empty.Equals(subfolder));
                     _Button_Browse.IsEnabled = (_Use_Subfolder.IsChecked == true);
                    // The text falls back to the workspace name when no subfolder is stored, so
                    // turning the option on later suggests that name.
                    _Folder_Location.Text = String.IsNullOrEmpty(subfolder) ? result.Name : result.SandboxSubfolder;
                }
                // Tree population and expansion handling start here for every outcome, including
                // errors and cancellation, after the subfolder controls have been set.
                pendingChildrenComputer.StartPendingChildrenComputation(root);
                AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
            });
        }


        private void OnBrowseButton(object sender, RoutedEventArgs e) {
            // Browsing is rooted at the load path, which must exist before the dialog opens.
            String folderPath = data.LoadPath;
            if (!ResilientPath.Exists(folderPath)) {
                // Offers to create a missing load path; declining, or a failed create, stops
                // before the dialog opens.
                MessageBoxResult result = MessageDialog.YesNo(this, SCMUILibraryResources.CREATE_SANDBOX_TITLE,
                                             SCMUILibraryResources.CREATE_SANDBOX_MESSAGE,
                                             MessageBoxResult.Cancel);
                if (result == MessageBoxResult.Yes) {
                    try {
                        Directory.CreateDirectory(folderPath);
                    } catch (Exception ex) {
                        MessageDialog.SimpleErrorMessage(this, SCMUILibraryResources.CREATE_SANDBOX_TITLE, ex.Message);
                        return;
                    }
                } else {
                    return;
                }
            }

            NewFolderBrowserDialog fb = new NewFolderBrowserDialog();
            string selectedFolder = _Folder_Location.Text;
            fb.InitialDirectory = folderPath;
            fb.InitialSelection = selectedFolder;
            if (fb.Show(Parent as Window)) {
                string newSelectedFolder = fb.SelectedFolder;
                // Only folders inside the load path are accepted; the text becomes the path
                // relative to it, with leading directory separators trimmed.
                if (ResilientPath.IsChildOf(newSelectedFolder, folderPath)) {
                    _Folder_Location.Text = ResilientPath.GetRelativePath(newSelectedFolder, folderPath).TrimStart(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                } else {
                    MessageDialog.SimpleErrorMessage(this, SCMUILibraryResources.SELECT_SUBFOLDER_TITLE,
                        String.Format(SCMUILibraryResources.SELECT_SUBFOLDER_ERROR, newSelectedFolder, folderPath));
                    // A pick outside the load path restores the text from before the dialog.
                    _Folder_Location.Text = selectedFolder;
                }
            }
        }

        private void _Use_Subfolder_Checked(object sender, RoutedEventArgs e) {
            // Keeps Browse enabled only while the subfolder option is checked.
            _Button_Browse.IsEnabled = (_Use_Subfolder.IsChecked == true);
        }

        private string GetSandboxSubfolder() {
            // An empty string, not null, is returned when the option is off.
            return (_Use_Subfolder.IsChecked == true ? _Folder_Location.Text : string.Empty);
        }

        private void _Preserve_Timestamps_Checked(object sender, RoutedEventArgs e) {
            // Stored in the shared data as soon as the box changes.
            data.PreserveFileTimestamps = (_Preserve_Timestamps.IsChecked == true);
        }

        /**
         * Identifies a component shown in the tree.
         */
        public class ComponentInfo {
            /// <summary>
            /// Used as a dictionary key in GetCheckedElements; with no Equals override, keys
            /// compare by reference, so each component node's own instance is a separate key.
            /// </summary>
            public ComponentInfo(string componentItemId, string componentName, string rootFolderId) {
                ComponentItemId = componentItemId;
                ComponentName = componentName;
                RootFolderId = rootFolderId;
            }

            public string ComponentItemId { get; set; }

            public string ComponentName { get; set; }

            public string RootFolderId { get; set; }
        }

        /**
         * Identifies a folder of a component shown in the tree.
         */
        public class FolderInfo {
            /// <summary>
            /// Held as the Handle of folder nodes and collected into FoldersToLoad; ComponentItemId
            /// ties the folder to its component for the lookup in GetFolders.
            /// </summary>
            public FolderInfo(string componentItemId, string folderItemId) {
                ComponentItemId = componentItemId;
                FolderItemId = folderItemId;
            }

            public string ComponentItemId { get; set; }

            public string FolderItemId { get; set; }
        }

        /**
         * Check strategy class
         */
        public class LoadRepositoryCheckStrategy : AllItemsCheckStrategy {
            /// <summary>
            /// Replaces the gray-state rule so that a checked node excludes its subtree: checking
            /// clears its children and makes every checkbox ancestor partial, while a partial
            /// (null) state changes nothing.
            /// </summary>
            public LoadRepositoryCheckStrategy(Dispatcher dispatcher) : base(dispatcher) {
            }
            /**
             * Called when a check state of an item is changed so that the item's parents and children
             * should be updated if necessary.
             */
            protected override void UpdateGrayState(CheckboxTreeItem item, bool updateParent, bool updateChildren, bool isInitialSet) {
                bool? check = item.IsChecked;

                // E.g. checking folder a under component C unchecks a's direct children and sets C
                // to partial (null).
                if (check == true) {
                    // All children will be unchecked
                    foreach (TreeItem child in item.SubItems) {
                        CheckboxTreeItem childItem = child as CheckboxTreeItem;
                        if (childItem != null) {
                            SetCheckedState(childItem, false, false, false);
                        }
                    }
                    // Mark the parents as partially checked
                    TreeItem parent;
                    // Walks up until the first ancestor that is not a checkbox item, which is the
                    // root node.
                    for (parent = item.Parent; parent is CheckboxTreeItem; parent = parent.Parent) {
                        SetCheckedState(parent as CheckboxTreeItem, false, false, null);
                    }
                } else if (check == false) {
                    // All children will be unchecked
                    foreach (TreeItem child in item.SubItems) {
                        CheckboxTreeItem childItem = child as CheckboxTreeItem;
                        if (childItem != null) {
                            SetCheckedState(childItem, false, false, false);
                        }
                    }
                    // Walks up only through partial ancestors; a checked or unchecked ancestor
                    // stops the walk, so its state is left as it is.
                    TreeItem parent;
                    for (parent = item.Parent; parent is CheckboxTreeItem; parent = parent.Parent) {
                        CheckboxTreeItem parentItem = parent as CheckboxTreeItem;
                        if (parentItem.IsChecked != null) {
                            break;
                        }

                        // Else check whether we must create a gray item or a normal item
                        bool? newCheck = false;
                        // If more than 0 sub items - check all of them and select normal or gray item respectively
                        if (parentItem.SubItems.Count > 0) {
                            // An ancestor stays partial while any checkbox child is checked or
                            // partial; e.g. C with a unchecked and b checked stays partial, but
                            // once b is unchecked too, C becomes unchecked and the walk moves on
                            // to C's parent.
                            foreach (TreeItem child in parentItem.SubItems) {
                                CheckboxTreeItem childItem = child as CheckboxTreeItem;
                                if (childItem != null && childItem.IsChecked != false) {
                                    newCheck = null;
                                    break;	// Break from the foreach loop
                                }
                            }
                        }
                        SetCheckedState(parentItem, false, false, newCheck);
                    }
                }
            }
        }
    }
}
