/*
 * Drives the wizard page where the user names and describes a new repository workspace. When the
 * page is seeded from a stream, it also lets the user pick a repository, connect to a new one, or
 * log in. On start-up the page fetches the current user's workspaces with a blocking background
 * operation and proposes a default name that does not clash with them. It also checks each typed
 * name against that list and shows a warning for a duplicate. The Next button is enabled only when
 * the name is non-blank and the chosen repository is logged in. That state is tracked through text
 * and selection change handlers and through a login event from the repository event mediator,
 * which is marshalled onto the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.common;
using CommonUI = com.ibm.team.process.ui.authentication;

using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;

using com.ibm.team.scm.ui.resources;

using com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    /// <summary>
    /// Interaction logic for NewRepositoryWorkspace_Page2.xaml
    /// </summary>
    public partial class NewRepositoryWorkspace_Page2 : RTCPage
    {
        /// <summary>
        /// Wraps the login handling so it can be passed to Dispatcher.Invoke and run on the UI
        /// thread.
        /// </summary>
        public delegate void RepositoryEventHandlingUIThread();

        /// <summary>
        /// Create a new workspace in a repository
        /// </summary>
        public NewRepositoryWorkspace_Page2(NewRepositoryWorkspaceWizardController controller)
            : base(controller)
        {
            // The wizard data is shared with the controller and other pages, and every handler
            // below reads and writes it. It is also the binding context.
            data = this.Controller.WizardData as NewWorkspaceWizardData;
            DataContext = this.data;

            InitializeComponent();

            // Repository selection is offered only when creating from a stream; otherwise the
            // repository already in the wizard data is used as is.
            if (data.SeedStream != null)
            {
                Label_Summary.Text = SCMUILibraryResources.Create_Workspace_From_Stream_Summary;

                TextBlock_Repository.Visibility = Visibility.Visible;
                ComboBox_Repository.Visibility = Visibility.Visible;
                Button_Login.Visibility = Visibility.Visible;

                ComboBox_Repository.ItemsSource = RepositoryListSource;

                // The login subscription is made only on this path, because only here can the user
                // start a login from the page.
                SetupSubscriptions();

                RepositoryListSource.Clear();

                List<ITeamRepository> repositories = new List<ITeamRepository>(TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                foreach (ITeamRepository rep in repositories)
                {
                    String displayName = rep.ConnectionInfo.DisplayName;

                    ComboBox_RepositorySourceItem source =
                        new ComboBox_RepositorySourceItem(displayName, rep);

                    // The repository already chosen in the wizard data goes to the front of the
                    // list, so that selecting index 0 below reselects it.
                    if (new RepositoryComparer().Equals(rep, data.MyRepository))
                    {
                        RepositoryListSource.Insert(0, source);
                    }
                    else
                    {
                        RepositoryListSource.Add(source);
                    }
                }

                // This count is taken before the "new" entry is appended, so it counts only real
                // repositories.
                if (RepositoryListSource.Count == 0)
                {
                    Button_Next.IsEnabled = false;
                }

                // The entry appended last stands for creating a new connection; selection handling
                // recognises it by its DummyTeamRepository handle.
                RepositoryListSource.Add(new ComboBox_RepositorySourceItem(SCMUILibraryResources.NEW_DROPDOWN, new DummyTeamRepository()));

                // initialize the combo box
                this.ComboBox_Repository.SelectedItem = this.RepositoryListSource[0];
                // Index 0 is the chosen repository if it was found, otherwise the first listed
                // one, or the "new" entry when no repositories exist.
                this.ComboBox_Repository.SelectedIndex = 0;
                ComboBox_Repository.Focus();
            }

            // Building the default name runs the blocking workspace fetch, so myWorkspaces is
            // usually filled before the user types.
            TextBox_RepositoryWorkspaceName.Text = String.IsNullOrEmpty(data.WorkspaceName) ? GetDefaultName() : data.WorkspaceName;

            if (data.WorkspaceDescription != null)
            {
                TextBox_RepositoryWorkspaceDescription.Text = data.WorkspaceDescription;
            }

            // Finish is never enabled on this page; completion goes through Next.
            Button_Finish.IsEnabled = false;
            if ((data.WorkspaceName == null) || (data.WorkspaceName.Trim().Length == 0))
            {
                Button_Next.IsEnabled = false;
            }
            else
            {
                // A repository left unset, for example by a cancelled new-connection prompt,
                // keeps Next disabled.
                Button_Next.IsEnabled = (data.MyRepository != null) && (data.MyRepository.State == TeamRepositoryState.LOGGED_IN);
            }

            // Without a source page before this one there is nothing to go back to.
            if (!data.ShowWorkspaceSourcePage)
            {
                Button_Back.IsEnabled = false;
            }

            TextBox_RepositoryWorkspaceName.Focus();
        }

        /// <summary>
        /// Proposes a name and then appends a counter until it no longer matches an existing
        /// workspace. Example: proposed "WS" with "WS" and "WS2" existing gives "WS2", then "WS3",
        /// which is returned.
        /// </summary>
        private String GetDefaultName()
        {
            // Must run before the branches below, because the fetch resets ConfigurationData and
            // refills it for a seed stream.
            GetMyWorkspaces();
            String proposedName = null;
            if (data.ConfigurationData != null)
            {
                proposedName = data.ConfigurationData.ProposedName;
            }
            else if (data.SeedStream != null)
            {
                // Reached when a seed stream exists but no configuration data was fetched, for
                // example when the fetch failed and returned null.
                proposedName = String.Format(SCMUILibraryResources.WORKSPACE_TAG_FOR_DEFAULT_NAME, data.SeedStream.DTO.Name);
            }
            else
            {
                proposedName = SCMUILibraryResources.DEFAULT_WORKSPACE_NAME;
            }
            // With no workspaces known, for example after a failed fetch, the proposal is returned
            // without any uniqueness check.
            if (myWorkspaces == null || myWorkspaces.Count == 0)
            {
                return proposedName;
            }
            bool match = true;
            int indexer = 2;
            String startingProposedName = proposedName;
            while (match)
            {
                match = DoesWorkspaceNameExist(proposedName);
                if (match)
                {
                    // The counter is appended to the original proposal each time, so names never
                    // accumulate suffixes like "WS23".
                    proposedName = startingProposedName + indexer;
                    indexer++;
                }
            }
            return proposedName;
        }

        /// <summary>
        /// Performs an exact, case-sensitive match on workspace names. It returns false for a null
        /// name or when no list has been fetched.
        /// </summary>
        private bool DoesWorkspaceNameExist(String name)
        {
            if (name != null && myWorkspaces != null)
            {
                foreach (WorkspaceWorkingCopy workspace in myWorkspaces)
                {
                    if (name.Equals(workspace.DTO.Name))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void GetMyWorkspaces()
        {
            // The list is cleared first so a failed fetch leaves it null, which makes the name
            // handler try again later.
            myWorkspaces = null;
            ProgressMonitorDialog pmd = new ProgressMonitorDialog(this.Controller.Parent, SCMUILibraryResources.FETCHING_WORKSPACES_TITLE);

            OperationRunner<NewWorkspaceWizardData, object> runner = new OperationRunner<NewWorkspaceWizardData, object>(pmd);
            // Callers read myWorkspaces and ConfigurationData right after Run returns, so this run
            // must finish before returning.
            runner.IsBlocking = true;
            runner.Run(
            (NewWorkspaceWizardData wizardData, IProgressMonitor monitor) =>
            {
                // The 100 units split as 10 at start, 40 for workspaces, 40 for configuration and
                // 10 at the end; without a seed stream the configuration share is never reported.
                monitor = ProgressMonitorUtil.BeginWork(
                    monitor,
                    SCMUILibraryResources.FETCHING_WORKSPACES_MESSAGE, 100);
                try
                {
                    monitor.Worked(10);
                    myWorkspaces = WorkspaceRegistry.DefaultInstance.GetCurrentContributorRepositoryWorkspaces(wizardData.MyRepository, new SubProgressMonitor(monitor, 40));

                    // Stale configuration from an earlier fetch is cleared so GetDefaultName never
                    // uses data for another stream.
                    wizardData.ConfigurationData = null;
                    if (wizardData.SeedStream != null)
                    {
                        wizardData.ConfigurationData = FetchNewWorkspaceConfigurationData(wizardData.SeedStream, new SubProgressMonitor(monitor, 40));
                    }
                }
                finally
                {
                    monitor.Worked(10);
                    monitor.Done();
                }
                return null;
            },
            data, GetWorkspacesComplete);
        }

        /// <summary>
        /// Asks the SCM client for new-workspace configuration data for the stream's item ID,
        /// passing the Parent of the stream's project area. A TeamRepositoryException is traced as
        /// a warning and yields null.
        /// </summary>
        protected ScmNewWorkspaceConfigurationData FetchNewWorkspaceConfigurationData(StreamWorkingCopy stream, IProgressMonitor monitor)
        {
            try
            {
                ProjectAreaWorkingCopy myProjectArea = stream.ParentProjectArea;
                return ScmClient.DefaultInstance.GetNewWorkspaceConfigurationData(myProjectArea.Parent, stream.DTO.ItemId, monitor);
            }
            catch (TeamRepositoryException ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, ex);
            }
            return null;
        }

        /// <summary>
        /// Acts only on errors: the error is reported, then Finish is disabled without a seed
        /// stream or Next with one. Cancellation and success change nothing here.
        /// </summary>
        private void GetWorkspacesComplete(NewWorkspaceWizardData wizardData, object result, bool isCancelled, Exception error)
        {
            if (error != null)
            {
                ExceptionHandler.Handle(
                    this.Controller.Parent,
                    SCMUILibraryResources.FETCHING_WORKSPACES_TITLE,
                    SCMUILibraryResources.FETCHING_WORKSPACES_ERROR,
                    error);
                if (wizardData.SeedStream == null)
                {
                    Button_Finish.IsEnabled = false;
                }
                else
                {
                    Button_Next.IsEnabled = false;
                }
            }
        }

        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {            
            // The stored name is emptied before leaving, so the wizard data holds no name from
            // this page after Back.
            this.data.WorkspaceName = string.Empty;
            this.GoBack();
        }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            this.GoNext();
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs e)
        {
            this.Cancel();
        }

        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {            
            // When we hit the finish button, we are done
            this.Controller.OnReturn(this, new com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.FINISH, this.Controller.WizardData));
        }


        #region object events
        /// <summary>
        /// Trimming is used only to test for blankness; the untrimmed text is what gets stored and
        /// compared.
        /// </summary>
        private void RepositoryWorkspaceName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TextBox_RepositoryWorkspaceName.Text != null && TextBox_RepositoryWorkspaceName.Text.Trim().Length > 0)
            {
                // The list is fetched lazily if the earlier fetch left it null.
                if (myWorkspaces == null)
                {
                    GetMyWorkspaces();
                }
                // A duplicate name only swaps the summary for a warning; it does not stop Next
                // from being enabled below.
                if (DoesWorkspaceNameExist(TextBox_RepositoryWorkspaceName.Text))
                {
                    this.Label_Summary.Visibility = Visibility.Hidden;
                    this._image.Visibility = Visibility.Visible;
                    this.Warning_Block.Visibility = Visibility.Visible;
                }
                else
                {
                    this._image.Visibility = Visibility.Hidden;
                    this.Warning_Block.Visibility = Visibility.Hidden;
                    this.Label_Summary.Visibility = Visibility.Visible;
                }
                data.WorkspaceName = TextBox_RepositoryWorkspaceName.Text;
                this.Button_Next.IsEnabled = (data.MyRepository != null) && (data.MyRepository.State == TeamRepositoryState.LOGGED_IN);
            }
            else
            {
                // A blank name is stored as empty rather than as the whitespace typed.
                data.WorkspaceName = String.Empty;
                this.Button_Next.IsEnabled = false;
            }
        }

        private void RepositoryWorkspaceDescription_TextChanged(object sender, TextChangedEventArgs e)
        {
            data.WorkspaceDescription = TextBox_RepositoryWorkspaceDescription.Text;
        }

        /// <summary>
        /// Records the selected repository in the wizard data and updates the Login and Next
        /// buttons to match its state.
        /// </summary>
        private void ComboBox_Repository_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox_RepositorySourceItem selected = ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;

            if (selected != null)
            {
                data.MyRepository = selected.Handle;
                if (data.MyRepository != null)
                {
                    // if a new repository is selected...
                    if (data.MyRepository is DummyTeamRepository)
                    {
                        // let the user log in, in which case this will become the new repository to use
                        data.MyRepository = CommonUI.RepositoryConnectionUtils.CreateNewRepositoryConnection(this) as ITeamRepository;

                        // if the login didn't work for some reason, disable the Next button
                        if (data.MyRepository == null)
                        {
                            // The stored repository stays null, so Next stays off until another
                            // entry is selected.
                            Button_Next.IsEnabled = false;
                            return;
                        }
                        else // otherwise, add it to the combo box
                        {
                            String displayName = data.MyRepository.ConnectionInfo.DisplayName;

                            ComboBox_RepositorySourceItem source =
                                    new ComboBox_RepositorySourceItem(displayName, data.MyRepository);

                            // The new connection is inserted just before the "new" entry, so that
                            // entry stays last.
                            RepositoryListSource.Insert(RepositoryListSource.Count - 1, source);

                            // Changing SelectedItem raises this handler again for the real
                            // repository before the rest of this call continues.
                            this.ComboBox_Repository.SelectedItem = source;
                        }
                    }

                    // A repository that is not logged in needs the Login button. Next waits for
                    // the login event.
                    if (data.MyRepository.State != TeamRepositoryState.LOGGED_IN)
                    {
                        Button_Login.IsEnabled = true;
                        Button_Next.IsEnabled = false;
                    }
                    else
                    {
                        Button_Login.IsEnabled = false;
                        // With an empty name, Next is left as it is; the name handler enables it
                        // once text is entered.
                        if (!String.IsNullOrEmpty(data.WorkspaceName))
                        {
                            Button_Next.IsEnabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a login for the selected repository. The result arrives through
        /// Repository_LoggedIn, not through this call.
        /// </summary>
        private void OnRepositoryLogin(object sender, RoutedEventArgs e)
        {
            ComboBox_RepositorySourceItem selected = ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;

            if (selected != null)
            {
                data.MyRepository = selected.Handle;

                if (data.MyRepository != null)
                {
                    CommonLoginUtils.Login(this, data.MyRepository);
                }
            }
        }

        /// <summary>
        /// The mediator may raise this event off the UI thread, so the button updates are sent to
        /// the dispatcher.
        /// </summary>
        private void Repository_LoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "NewRepositoryWorkspace_Page2: Setting up Repository_LoggedIn event handler");
            RepositoryEventHandlingUIThread handling_thread = (delegate()
            {
                try
                {
                    RTCTrace.Msg(TraceLevel.Info, "NewRepositoryWorkspace_Page2: Setting up Repository_LoggedIn event handler");
                    // A page that is no longer loaded ignores the event.
                    if (this.IsLoaded)
                    {
                        ComboBox_RepositorySourceItem selected = ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;
                        if (selected != null)
                        {
                            data.MyRepository = selected.Handle;
                            if (!(data.MyRepository is DummyTeamRepository))
                            {
                                // Logins for repositories other than the selected one are ignored.
                                if (new RepositoryComparer().Equals(data.MyRepository, e.repository))
                                {
                                    Button_Login.IsEnabled = false;
                                    // Next requires a non-blank name, the same rule the
                                    // constructor and the name handler use.
                                    if (data.WorkspaceName != null && data.WorkspaceName.Trim().Length > 0)
                                    {
                                        Button_Next.IsEnabled = true;
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    RTCTrace.Msg(TraceLevel.Info, "NewRepositoryWorkspace_Page2: Exiting Repository_LoggedIn event handler");
                }
            });

            RTCTrace.Msg(TraceLevel.Info, "NewRepositoryWorkspace_Page2: Done setting up Repository_LoggedIn event handler");

            RTCTrace.Msg(TraceLevel.Info, "NewRepositoryWorkspace_Page2: Invoking Repository_LoggedIn event handler");
            // on logging in, disable the Login button and enable the Next button
            this.Dispatcher.Invoke(
               System.Windows.Threading.DispatcherPriority.Normal,
               handling_thread);
            RTCTrace.Msg(TraceLevel.Info, "NewRepositoryWorkspace_Page2: Done invoking Repository_LoggedIn event handler");
        }

        #endregion

        #region properties
        /// <summary>
        /// Items for the repository combo box; the "new connection" entry is always kept last.
        /// </summary>
        public WorkerThreadObservableCollection<ComboBox_RepositorySourceItem> RepositoryListSource
        {
            get
            {
                return _RepositoryListSource;
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Drops the mediator subscription so the login event stops reaching this page, then runs
        /// the base cleanup.
        /// </summary>
        public override void Cleanup()
        {
            this.RemoveSubscriptions();
            base.Cleanup();
        }

        private void SetupSubscriptions()
        {
            mediator.RepositoryLoggedIn += new EventHandler<RepositoryOperationEventArgs>(Repository_LoggedIn);
        }

        private void RemoveSubscriptions()
        {
            mediator.RepositoryLoggedIn -= new EventHandler<RepositoryOperationEventArgs>(Repository_LoggedIn);
        }
        #endregion

        /// <summary>
        /// Field initialisers run before the constructor body, so the mediator is already set when
        /// SetupSubscriptions runs.
        /// </summary>
        private ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();

        /// <summary>
        /// Set once in the constructor from the controller's wizard data.
        /// </summary>
        private readonly NewWorkspaceWizardData data;
        public WorkerThreadObservableCollection<ComboBox_RepositorySourceItem> _RepositoryListSource = new WorkerThreadObservableCollection<ComboBox_RepositorySourceItem>();
        /// <summary>
        /// A null value means the list has not been fetched or the fetch failed; an empty list
        /// means the user has no workspaces.
        /// </summary>
        private List<WorkspaceWorkingCopy> myWorkspaces;
    }
}
