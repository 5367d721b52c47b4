/*
 * Drives the first page of the new repository workspace wizard. The constructor makes sure at
 * least one repository connection exists, prompting until one does or the user cancels. It fills
 * the repository combo with the registered repositories plus a trailing entry backed by
 * DummyTeamRepository for creating a connection. Choosing a repository, logging in or changing the
 * flow radios updates the shared wizard data (TargetRepository, SeedStream,
 * ShowSnapshotSearchPage). These actions also toggle the Login, connect-to-project-area and Next
 * buttons and refresh the stream tree through a resource data provider. Login notifications arrive
 * through the event mediator and are marshalled to the UI thread; Cleanup unsubscribes them.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.events;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;

using ComboBox = System.Windows.Controls.ComboBox;
using MessageDialog = com.ibm.team.foundation.ui.MessageDialog;
using util = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    /// <summary>
    /// Interaction logic for NewRepositoryWorkspace_Page1.xaml
    /// </summary>
    public partial class NewRepositoryWorkspace_Page1 : RTCPage
    {
        /// <summary>
        /// Key of an ObjectDataProvider resource under LayoutRoot; its ObjectInstance is used as
        /// the NewWorkspaceStreamDataProvider that fills the project area and stream tree.
        /// </summary>
        private const string STREAM_DATA_PROVIDER = "streamDataProvider";
        /// <summary>
        /// Wizard data shared with the controller and bound as DataContext; null if the
        /// controller's data is not NewWorkspaceWizardData.
        /// </summary>
        private NewWorkspaceWizardData data;
        /// <summary>
        /// Last real repository entry chosen in the combo, used to restore the selection when
        /// creating a new connection is abandoned; SelectionChanged reaches it as this.selectedItem
        /// because a local has the same name.
        /// </summary>
        private ComboBox_RepositorySourceItem selectedItem = null;
        private ITeamRepositoryClient repositoryClient;
        private ITeamRepositoryEventMediator mediator;

        /// <summary>
        /// Computes children of expanded tree nodes through ComputeChildrenForPendingNodes.
        /// </summary>
        private PendingChildrenComputer pendingChildrenComputer = null;

        public WorkerThreadObservableCollection<ComboBox_RepositorySourceItem> _RepositoryListSource;

        /// <summary>
        /// True when the user cancelled the no-repository prompt in the constructor; the wizard is
        /// cancelled once the page has loaded.
        /// </summary>
        private bool cancelOperation;

        public WorkerThreadObservableCollection<ComboBox_RepositorySourceItem> RepositoryListSource
        {
            get { return _RepositoryListSource; }
        }

        /// <summary>
        /// Signature of the anonymous method that Repository_LoggedIn runs through the Dispatcher.
        /// </summary>
        public delegate void RepositoryEventHandlingUIThread();

        public NewRepositoryWorkspace_Page1(NewRepositoryWorkspaceWizardController controller)
            : base(controller)
        {
            repositoryClient = TeamPlatform.GetTeamRepositoryClient();
            mediator = TeamPlatform.GetTeamRepositoryEventMediator();

            _RepositoryListSource = new WorkerThreadObservableCollection<ComboBox_RepositorySourceItem>();

            // Must be set before InitializeComponent so the XAML bindings resolve against the
            // wizard data.
            data = Controller.WizardData as NewWorkspaceWizardData;
            DataContext = data;

            // Creates the named controls; every control access below depends on it running first.
            this.InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(this.NewRepositoryWorkspace_Page1_Loaded);

            ComboBox_Repository.ItemsSource = RepositoryListSource;
            Button_Finish.IsEnabled = false;

            pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
            pendingChildrenComputer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(this.ComputeChildrenForPendingNodes);
            // The tree stays disabled until the stream flow is chosen in ChooseWorkspaceFlow.
            TreeView_ProjectArea.IsEnabled = false;

            // ExpandedEvent is a routed event, so this one handler on the tree sees expansions of
            // every nested TreeViewItem.
            TreeView_ProjectArea.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));

            SetupSubscriptions();

            // Blocks with dialogs until a repository exists or the user cancels; the repository
            // list is only filled when not cancelled.
            cancelOperation = CheckForRepositories();
            if (!cancelOperation)
            {
                RepositoryListSource.Clear();

                /* Get all the registered repositories */
                List<ITeamRepository> registeredRepo = new List<ITeamRepository>(TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());

                foreach (ITeamRepository repo in registeredRepo)
                {
                    string repoNameText = repo.ConnectionInfo.DisplayName;
                    ComboBox_RepositorySourceItem item = new ComboBox_RepositorySourceItem(repoNameText, repo);
                    RepositoryListSource.Add(item);
                }

                // Checked before the extra entry is added, so it counts only real repositories.
                if (RepositoryListSource.Count == 0)
                {
                    Button_Next.IsEnabled = false;
                }
                // The new-connection entry is kept last; SelectionChanged inserts newly created
                // connections at Count - 1 to preserve that.
                RepositoryListSource.Add(new ComboBox_RepositorySourceItem(
                    SCMUILibraryResources.NEW_DROPDOWN, new DummyTeamRepository()));

                InitializeStreamTreeView();

                ComboBox_Repository.Focus();
            }

        }

        /// <summary>
        /// Same page with the flow choices hidden and the stream flow forced, for callers that only
        /// populate from a stream.
        /// </summary>
        public NewRepositoryWorkspace_Page1(NewRepositoryWorkspaceWizardController controller, bool hideFlow, string title)
            : this(controller)
        {
            if (hideFlow)
            {
                RadioButton_BackupWork.IsEnabled = false;
                RadioButton_BackupWork.Visibility = Visibility.Collapsed;
                RadioButton_FromSnapshot.IsChecked = false;
                RadioButton_FromSnapshot.Visibility = Visibility.Collapsed;
                RadioButton_FlowToStream.IsChecked = true;
                RadioButton_FlowToStream.Visibility = Visibility.Collapsed;
                WindowTitle = title;
                TopStackPanel.PanelSummary = SCMUILibraryResources.PopulateWorkspaceFromStream;
            }
        }

        private void NewRepositoryWorkspace_Page1_Loaded(object sender, RoutedEventArgs e)
        {
            if (cancelOperation)
            {
                Cancel();
            }
        }

        /// <summary>
        /// Loops while the client reports no repositories. Each pass opens the new-connection flow
        /// and re-reads the list. If the list is still empty, a warning offers to create a
        /// connection or cancel. Cancel ends the loop and returns true; any other answer repeats
        /// the loop. Returns false as soon as a repository exists. Example: no repositories, the
        /// user closes the connection dialog, then picks Cancel, giving true.
        /// </summary>
        public bool CheckForRepositories()
        {
            TeamRepositoryClient client = TeamRepositoryClient.DefaultInstance;
            bool cancel = false;
            ITeamRepository[] repositories = client.GetTeamRepositories();

            // A null array and an empty array are treated alike.
            while (repositories == null || repositories.Length == 0)
            {
                RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                repositories = client.GetTeamRepositories();

                if (repositories == null || repositories.Length == 0)
                {
                    string conDialogMessage = SCMUILibraryResources.No_Connected_Repositories;
                    string[] buttons = new string[] {SCMUIConstants.CREATE_NEW_REPO_ACTION, com.ibm.team.foundation.ui.util.CommonMessages.CANCEL_BUTTON_NAME };
                    com.ibm.team.foundation.ui.dialogs.BasicMessageDialog noConnectRepoWarningDial = new com.ibm.team.foundation.ui.dialogs.BasicMessageDialog(this,
                        SCMUILibraryResources.No_Connected_Repositories_Title, conDialogMessage,
                        System.Drawing.SystemIcons.Warning,
                        com.ibm.team.foundation.ui.dialogs.BasicMessageDialog.OK_Cancel, MessageBoxResult.Cancel, buttons);
                    WPFUtil.ShowModalDialog(noConnectRepoWarningDial);
                    MessageBoxResult result = noConnectRepoWarningDial.Result;

                    if (result == MessageBoxResult.Cancel)
                    {
                        cancel = true;
                        break;
                    }
                }
            }//while repos
            return cancel;
        }


        private void InitializeStreamTreeView()
        {
            // Only picks a repository when no seed stream is chosen yet; otherwise it re-selects
            // the stored target repository.
            if (data.SeedStream == null)
            {
                if (RepositoryListSource.Count > 0)
                {
                    if (data.TargetRepository != null)
                        ComboBox_Repository.SelectedItem = data.TargetRepository;
                    else
                    {
                        // Index 0 is the dummy entry only when no real repository was added;
                        // nothing is selected then and Login and connect stay off.
                        if (!(RepositoryListSource[0].Handle is DummyTeamRepository))
                        {
                            data.TargetRepository = RepositoryListSource[0].Handle;
                            ComboBox_Repository.SelectedItem = RepositoryListSource[0];
                            selectedItem = RepositoryListSource[0];
                            ComboBox_Repository.SelectedIndex = 0;
                        }
                        else
                        {
                            data.TargetRepository = null;
                            Button_Login.IsEnabled = false;
                            connect2Pa.IsEnabled = false;
                            ComboBox_Repository.SelectedIndex = -1;
                        }
                    }

                    // Only a connected repository can list streams; the refresh result is not used
                    // here.
                    if (data.TargetRepository != null &&
                        data.TargetRepository.State == TeamRepositoryState.CONNECTED)
                    {
                        ObjectDataProvider dataProvider =
                            this.LayoutRoot.TryFindResource(STREAM_DATA_PROVIDER) as ObjectDataProvider;
                        NewWorkspaceStreamDataProvider p =
                            dataProvider.ObjectInstance as NewWorkspaceStreamDataProvider;
                        if (p != null)
                        {
                            bool tmp;
                            p.Refresh(data.TargetRepository, out tmp);
                        }
                    }
                }
            }
            else
                ComboBox_Repository.SelectedItem = data.TargetRepository;
        }

        /// <summary>
        /// Any tree selection forces the stream flow. Only STREAM nodes set SeedStream and enable
        /// Next. Project areas and placeholders disable Next, leaving any earlier SeedStream in
        /// place.
        /// </summary>
        public void TreeView_ProjectArea_Selected(object sender, RoutedEventArgs e)
        {
            RadioButton_FlowToStream.IsChecked = true;
            RadioButton_FromSnapshot.IsChecked = false;
            RadioButton_BackupWork.IsChecked = false;

            // OriginalSource is the TreeViewItem actually selected, because the handler sits on
            // the tree itself.
            TreeViewItem src = (TreeViewItem)e.OriginalSource;
            TreeItem o = (TreeItem)src.Header;
            NewRepoWSTreeItem selItem = o as NewRepoWSTreeItem;

            if (selItem != null)
            {
                if (selItem.Type == NewRepoWSTreeItemType.STREAM)
                {
                    data.SeedStream = selItem.Handle as StreamWorkingCopy;

                    EnableNextButton(true);
                }
                else
                    EnableNextButton(false);
            }
        }

        /// <summary>
        /// Runs for nodes pending expansion. Progress uses 100 units: 10 at the start, 80 given to
        /// the stream provider, and 10 in finally. Only PROJECTAREA nodes yield children; every
        /// other node or a missing provider gives an empty list.
        /// </summary>
        List<TreeItem> ComputeChildrenForPendingNodes(TreeItem parent, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.COMPUTE_CHILDREN, 100);
            try
            {
                monitor.Worked(10);
                if (parent is NewRepoWSTreeItem)
                {
                    NewRepoWSTreeItem curNode = (NewRepoWSTreeItem)parent;
                    NewRepoWSTreeItemType type = curNode.Type;
                    switch (type)
                    {
                        case NewRepoWSTreeItemType.PROJECTAREA:
                            {
                                ObjectDataProvider dataProvider =
                                    this.LayoutRoot.TryFindResource(STREAM_DATA_PROVIDER) as ObjectDataProvider;
                                NewWorkspaceStreamDataProvider p =
                                    dataProvider.ObjectInstance as NewWorkspaceStreamDataProvider;
                                if (p != null)
                                {
                                    List<TreeItem> childrenStream = p.PopulateChildrenStreams(curNode, new SubProgressMonitor(monitor, 80));
                                    // A project area with no streams gets one DUMMY placeholder
                                    // child, so the expanded node shows a "no streams" entry
                                    // rather than nothing.
                                    if (childrenStream.Count == 0)
                                        childrenStream.Add(new NewRepoWSTreeItem(NewWorkspaceStreamDataProvider.NO_STREAMS, NewRepoWSTreeItemType.DUMMY, curNode));

                                    return childrenStream;
                                }
                            }
                            break;
                    }
                }

                return new List<TreeItem>();
            }
            finally
            {
                // Runs on every exit, including the early return, so the monitor is always
                // completed.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        private void ComboBox_Repository_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any earlier stream belongs to the previous repository, so it is dropped before
            // anything else.
            data.SeedStream = null;

            // Reached when the selection is cleared, including when this method sets SelectedIndex
            // to -1 itself.
            if (ComboBox_Repository.SelectedIndex == -1)
                return;

            ComboBox_RepositorySourceItem selectedItem = ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;
            if (selectedItem != null)
            {
                data.TargetRepository = selectedItem.Handle as ITeamRepository;
                if (data.TargetRepository != null)
                {
                    // The dummy entry asks for a new connection. If none is made, the previous
                    // real selection is restored, or everything is cleared if there was none.
                    // Setting SelectedItem raises SelectionChanged again, so this handler
                    // re-enters with the restored or new item.
                    if (data.TargetRepository is DummyTeamRepository)
                    {
                        data.TargetRepository = RepositoryConnectionUtils.
                            CreateNewRepositoryConnection(this);

                        if (data.TargetRepository == null)
                        {
                            if (this.selectedItem != null)
                            {
                                data.TargetRepository = this.selectedItem.Handle as ITeamRepository;
                                ComboBox_Repository.SelectedItem = this.selectedItem;
                                ComboBox_Repository.SelectedIndex = RepositoryListSource.IndexOf(this.selectedItem);
                            }
                            else
                            {
                                Button_Login.IsEnabled = false;
                                connect2Pa.IsEnabled = false;
                                ComboBox_Repository.SelectedIndex = -1;
                                EnableNextButton(false);
                            }
                            return; 
                        }

                        string repoNameText = data.TargetRepository.ConnectionInfo.DisplayName;
                        ComboBox_RepositorySourceItem item = new ComboBox_RepositorySourceItem(repoNameText, data.TargetRepository);
                        // Inserting before the last index keeps the new-connection entry at the
                        // end of the list.
                        RepositoryListSource.Insert(RepositoryListSource.Count - 1, item);
                        ComboBox_Repository.SelectedItem = item;
                    }

                    this.selectedItem = (ComboBox_RepositorySourceItem)ComboBox_Repository.SelectedItem;

                    // A disconnected repository can only be logged into; Next stays off until
                    // Repository_LoggedIn re-enables it.
                    if (data.TargetRepository.State != TeamRepositoryState.CONNECTED)
                    {
                        Button_Login.IsEnabled = true;
                        connect2Pa.IsEnabled = false;
                        EnableNextButton(false);
                    }
                    else
                    {
                        Button_Login.IsEnabled = false;
                        connect2Pa.IsEnabled = true;

                        // SeedStream was cleared at the start, so in the stream flow this leaves
                        // Next off until a stream is picked in the tree.
                        if (RadioButton_FlowToStream.IsChecked.Value)
                        {
                            if (data.SeedStream != null)
                                EnableNextButton(true);
                            else
                                EnableNextButton(false);
                        }
                        else
                            EnableNextButton(true);
                    }

                    // Runs for disconnected repositories too; the provider refresh then fails and
                    // no prompt is shown.
                    ConnectToProjectAreasToFetchStreams();
                }

            }
        }

        /// <summary>
        /// Reloads the stream tree for TargetRepository. When the refresh fails in the stream flow
        /// on a connected repository, it asks to connect to project areas. Yes connects and
        /// retries. A second failure, or No, switches the radios to the backup flow, since streams
        /// cannot be listed.
        /// </summary>
        private void ConnectToProjectAreasToFetchStreams()
        {
            ObjectDataProvider dataProvider = this.LayoutRoot.TryFindResource(STREAM_DATA_PROVIDER) as ObjectDataProvider;
            if (data.TargetRepository != null)
            {
                NewWorkspaceStreamDataProvider provider = dataProvider.ObjectInstance as NewWorkspaceStreamDataProvider;
                if (provider != null)
                {
                    bool refreshSuccess;
                    provider.Refresh(data.TargetRepository, out refreshSuccess);
                    if (!refreshSuccess)
                    {
                        if ((RadioButton_FlowToStream.IsChecked ?? false) &&
                           data.TargetRepository.State == TeamRepositoryState.CONNECTED)
                        {
                            MessageBoxResult result = MessageDialog.YesNo(this, SCMUILibraryResources.ConnectToProjectAreasQuestion,
                                string.Format(SCMUILibraryResources.NotConnectedToProjectAreaCannotFlow, data.TargetRepository.ConnectionInfo.DisplayName),
                                MessageBoxResult.Yes, MessageBoxResult.No);

                            if (result == MessageBoxResult.Yes)
                            {
                                ProcessWizardLauncher.ConnectToProjectAreas(this, data.TargetRepository);
                                provider.Refresh(data.TargetRepository, out refreshSuccess);
                                if (!refreshSuccess)
                                {
                                    RadioButton_FlowToStream.IsChecked = false;
                                    RadioButton_BackupWork.IsChecked = true;
                                }
                            }
                            else
                            {
                                RadioButton_FlowToStream.IsChecked = false;
                                RadioButton_BackupWork.IsChecked = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-runs the default selection each time the combo gains focus; a chosen seed stream only
        /// re-selects the stored repository.
        /// </summary>
        private void ComboBox_Repository_GotFocus(object sender, RoutedEventArgs e)
        {
            InitializeStreamTreeView();
        }

        /// <summary>
        /// Only starts the login; button and tree updates happen in Repository_LoggedIn when the
        /// mediator reports it.
        /// </summary>
        private void OnRepositoryLogin(object sender, RoutedEventArgs e)
        {
            ComboBox_RepositorySourceItem rrItem = ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;

            if (rrItem != null)
            {
                data.TargetRepository = rrItem.Handle as ITeamRepository;
                if (data.TargetRepository != null)
                {
                    CommonLoginUtils.Login(this, data.TargetRepository);
                }
            }
        }

        /// <summary>
        /// The mediator's event may arrive off the UI thread, so the body runs synchronously
        /// through Dispatcher.Invoke. It acts only when the page is loaded and the selected combo
        /// entry is the repository that logged in; logins to other repositories are ignored.
        /// </summary>
        private void Repository_LoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            RepositoryEventHandlingUIThread d = new RepositoryEventHandlingUIThread(delegate()
            {
                RTCTrace.Msg(TraceLevel.Info, "NewRepositoryWorkspace_Page1: Entering Repository_LoggedIn event handler");
                if (this.IsLoaded)
                {
                    ComboBox_RepositorySourceItem rrItem = ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;

                    if (rrItem != null)
                    {
                        data.TargetRepository = rrItem.Handle as ITeamRepository;
                        if (!(data.TargetRepository is DummyTeamRepository) && 
                            new RepositoryComparer().Equals(data.TargetRepository, e.repository))
                        {
                            Button_Login.IsEnabled = false;
                            connect2Pa.IsEnabled = true;

                            // Enables Next unless the stream flow has no stream chosen yet.
                            EnableNextButton(!(RadioButton_FlowToStream.IsChecked ?? false) || data.SeedStream != null);

                            ObjectDataProvider dataProvider = 
                                this.LayoutRoot.TryFindResource(STREAM_DATA_PROVIDER) as ObjectDataProvider;
                            NewWorkspaceStreamDataProvider p = 
                                dataProvider.ObjectInstance as NewWorkspaceStreamDataProvider;
                            if (p != null)
                            {
                                bool tmp;
                                p.Refresh(data.TargetRepository, out tmp);
                            }
                        }
                    }
                }

                RTCTrace.Msg(TraceLevel.Info, "NewRepositoryWorkspace_Page1: Exiting Repository_LoggedIn event handler");
            });

            base.Dispatcher.Invoke(DispatcherPriority.Normal, d);
        }

        /// <summary>
        /// The IsLoaded guard ignores radio changes made before the page loads, such as those set
        /// by the constructor. Backup and snapshot flows need no stream, so they disable the tree,
        /// clear SeedStream and enable Next only for a connected repository. The stream flow
        /// enables the tree and reloads streams.
        /// </summary>
        private void ChooseWorkspaceFlow(object sender, RoutedEventArgs e)
        {
            if (this.IsLoaded)
            {
                data.ShowSnapshotSearchPage = RadioButton_FromSnapshot.IsChecked ?? false;
                if ((RadioButton_BackupWork.IsChecked ?? false) || data.ShowSnapshotSearchPage)
                {
                    TreeView_ProjectArea.IsEnabled = false;
                    data.SeedStream = null;
                    if (data.TargetRepository == null)
                        EnableNextButton(false);
                    else
                    {
                        if (data.TargetRepository.State != TeamRepositoryState.CONNECTED)
                            EnableNextButton(false);
                        else
                            EnableNextButton(true);
                    }
                }
                else
                {
                    TreeView_ProjectArea.IsEnabled = true;

                    // Next stays off until a stream is selected in the tree, unless the page
                    // falls back to the backup flow.
                    EnableNextButton(false);

                    ConnectToProjectAreasToFetchStreams();
                }
            }
        }

        /// <summary>
        /// Single point for toggling Next; overrides may refuse a true request, so callers route
        /// every change through here.
        /// </summary>
        virtual internal void EnableNextButton(bool isEnable)
        {
            Button_Next.IsEnabled = isEnable;
        }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            GoNext();
        }

        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {

        }

        private void OnClickCancelButton(object sender, RoutedEventArgs a)
        {
            Cancel();

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeStreamTreeView();
        }

        /// <summary>
        /// Pairs with RemoveSubscriptions; the mediator holds a delegate to this page until Cleanup
        /// runs.
        /// </summary>
        private void SetupSubscriptions()
        {
            mediator.RepositoryLoggedIn += new System.EventHandler<RepositoryOperationEventArgs>(this.Repository_LoggedIn);
        }

        private void RemoveSubscriptions()
        {
            // A new delegate for the same instance and method compares equal, so this removes the
            // one added in SetupSubscriptions.
            mediator.RepositoryLoggedIn -= new System.EventHandler<RepositoryOperationEventArgs>(this.Repository_LoggedIn);
        }

        public override void Cleanup()
        {
            RemoveSubscriptions();
            base.Cleanup();
        }

        /// <summary>
        /// Connects the selected repository to project areas, then reloads the stream tree so the
        /// newly reachable streams appear.
        /// </summary>
        private void Connect2Pa_Click(object sender, RoutedEventArgs e)
        {
            ComboBox_RepositorySourceItem rrItem = ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;
            if (rrItem != null && rrItem.Handle != null)
            {
                ITeamRepository repository = rrItem.Handle as ITeamRepository;
                if (repository != null)
                    ProcessWizardLauncher.ConnectToProjectAreas(this, repository);
                ConnectToProjectAreasToFetchStreams();
            }
        }
    }
}
