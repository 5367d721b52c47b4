using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.ui.itemssources;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.wizards.newstream
{
    /// <summary>
    /// Interaction logic for NewStream_Page1.xaml
    /// </summary>
    public partial class NewStream_Page1 : RTCPage
    {
        /// <summary>
        /// Backing list for the repository combo box, filled once in the constructor with every
        /// known team repository in the order the client returns them.
        /// </summary>
        public WorkerThreadObservableCollection<ComboBox_RepositorySourceItem> RepositoryListSource { get { return _RepositoryListSource; } }

        public WorkerThreadObservableCollection<ComboBox_RepositorySourceItem> _RepositoryListSource = new WorkerThreadObservableCollection<ComboBox_RepositorySourceItem>();

        /// <summary>
        /// Next starts enabled only when at least one repository is known; the repository selection
        /// and process area events adjust it afterwards.
        /// </summary>
        public NewStream_Page1(NewStreamWizardController controller) : base(controller)
        {
            this.InitializeComponent();

            this.ButtonPanel.SetNavigationHandler(this);

            this.DataContext = this.Controller.WizardData as NewStreamWizardData;

            this.ComboBox_Repository.ItemsSource = RepositoryListSource;

            //// Get all repositories
            List<ITeamRepository> teamRepositories = new List<ITeamRepository>(
                    TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());

            foreach (ITeamRepository repository in teamRepositories)
            {
                String CommandName = repository.ConnectionInfo.DisplayName;
                ComboBox_RepositorySourceItem item = new ComboBox_RepositorySourceItem(CommandName, repository);
                RepositoryListSource.Add(item);
            }

            // With no repositories there is nothing to pick, so the page can never move on.
            if (RepositoryListSource.Count == 0)
            {
                ButtonPanel.EnableNextButton = false;
            }
            else
            {
                ButtonPanel.EnableNextButton = true;
            }

            // Subscribe before InitializeProcessAreas, which can set the combo selection and so
            // trigger a picker refresh that raises this event.
            this.ProcessArea_Picker.ProcessAreaSelected += this.ProcessAreaSelected;

            // Called again from Page_Loaded, so the selection logic must stay safe to run twice.
            this.InitializeProcessAreas();

            this.ComboBox_Repository.Focus();
        }

        /// <summary>
        /// initializes the process area combobox with a valid selection
        /// </summary>
        private void InitializeProcessAreas()
        {
            // Without a source repository the first entry in the list is preselected.
            NewStreamWizardData wizardData = this.Controller.WizardData as NewStreamWizardData;

            // Repositories are matched by id string because the combo items wrap handles that need
            // not be the same objects as the source repository.
            string repoId = wizardData.SourceRepository != null ? wizardData.SourceRepository.RepositoryId.ToString() : null;

            //// if there is no selection, initialize with the first valid selection in the list
            if (wizardData.ProjectArea == null)
            {
                // First visit: preselect the combo entry whose repository id matches the source
                // repository. Setting SelectedItem raises Repository_SelectionChanged, which
                // clears the areas and refreshes the picker.
                if (RepositoryListSource.Count > 0)
                {
                    for (int i = 0; i < RepositoryListSource.Count; i++)
                    {
                        if (repoId == null || repoId.Equals(RepositoryListSource[i].Handle.RepositoryId.ToString()))
                        {
                            wizardData.Repository = RepositoryListSource[i].Handle;
                            this.ComboBox_Repository.SelectedItem = RepositoryListSource[i];
                            this.ComboBox_Repository.SelectedIndex = i;

                            break;
                        }
                    }
                    //// in case the repository is in login state, return so we skip setting combo boxes further
                    if (wizardData.Repository.State == TeamRepositoryState.LOGGED_IN)
                    {
                        return;
                    }
                }
            }
            //// otherwise, we need to find the previously selected area for each combobox
            else
            {
                // Returning to the page: reselect the repository kept in the wizard data. That
                // raises Repository_SelectionChanged, which clears ProjectArea and TeamArea, so
                // the user picks the area again.
                foreach (ComboBox_RepositorySourceItem item in RepositoryListSource)
                {
                    if (new RepositoryComparer().Equals(item.Handle, wizardData.Repository))
                    {
                        this.ComboBox_Repository.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        public override void GoNext()
        {
            NavigationService.Navigate(Controller.CreateNextPage(this));
        }

        /// <summary>
        /// Invoked to refresh the list of Team Areas when the selection in the Repository picker changes.
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">associated event arguments</param>
        private void Repository_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any repository change drops the chosen areas, since they belong to the old
            // repository; Next stays off until the picker reports a new area.
            NewStreamWizardData wizardData = this.Controller.WizardData as NewStreamWizardData;

            wizardData.TeamArea = null;
            wizardData.ProjectArea = null;

            ComboBox_RepositorySourceItem selected_RepositoryItem = this.ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;
            if (selected_RepositoryItem != null)
            {
                wizardData.Repository = selected_RepositoryItem.Handle;

                if (wizardData.Repository != null)
                {
                    //// Only allow login if the repository is in appropriate state
                    if (wizardData.Repository.State != TeamRepositoryState.LOGGED_IN)
                    {
                        this.Button_Login.IsEnabled = true;
                        ButtonPanel.EnableNextButton = false;
                    }
                    else
                    {
                        this.Button_Login.IsEnabled = false;
                        //// Can proceed only if the item in the Process Area Combo is also in a valid state
                        //// if in a valid state, enable next button
                        if (wizardData.ProjectArea != null)
                        {
                            ButtonPanel.EnableNextButton = true;
                        }
                        else
                        {
                            ButtonPanel.EnableNextButton = false;
                        }
                    }
                    //// In all cases of whether the repository is in login state or not, we need to update the Process Area Combobox data
                    this.RefreshTeamAreas();
                }
            }
        }

        /// <summary>
        /// Limits the process area picker to the repository currently in the wizard data.
        /// </summary>
        private void RefreshTeamAreas()
        {
            NewStreamWizardData wizardData = this.Controller.WizardData as NewStreamWizardData;
            List<ITeamRepository> repositories = new List<ITeamRepository> ();
            repositories.Add(wizardData.Repository);

            this.ProcessArea_Picker.SetRepositories(repositories);
        }

        /// <summary>
        /// Logs in to the selected repository, then reloads the picker so its areas can be listed.
        /// The login button and Next are not changed here.
        /// </summary>
        private void OnRepositoryLogin(object sender, RoutedEventArgs e)
        {
            NewStreamWizardData wizardData = this.Controller.WizardData as NewStreamWizardData;

            ComboBox_RepositorySourceItem selected_RepositoryItem = this.ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;
            if (selected_RepositoryItem != null)
            {
                wizardData.Repository = selected_RepositoryItem.Handle;

                if (wizardData.Repository != null)
                {
                    com.ibm.team.process.ui.authentication.CommonLoginUtils.Login(this, wizardData.Repository);
                    RefreshTeamAreas();
                }
            }
        }



        /// <summary>
        /// A team area also sets its parent as the project area, so ProjectArea is never null after
        /// a pick. Any selection enables Next.
        /// </summary>
        private void ProcessAreaSelected(object sender, com.ibm.team.process.ui.usercontrols.processareapicker.ProcessAreaSelectedEventArgs e)
        {
            NewStreamWizardData wizardData = this.Controller.WizardData as NewStreamWizardData;

            if (e.TeamArea != null)
            {
                wizardData.TeamArea = e.TeamArea;
                wizardData.ProjectArea = e.TeamArea.Parent;
                ButtonPanel.EnableNextButton = true;
            }
            else
            {
                wizardData.TeamArea = null;
                wizardData.ProjectArea = e.ProjectArea;
                ButtonPanel.EnableNextButton = true;
            }
        }

        /// <summary>
        /// Runs the selection logic again once the page is shown, for example when navigating back
        /// to it.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeProcessAreas();
        }



    }
}
