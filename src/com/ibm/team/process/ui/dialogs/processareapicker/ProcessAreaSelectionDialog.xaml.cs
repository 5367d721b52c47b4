/*
 * Shows a dialog for picking project or team areas from every connected repository. The
 * constructor stores the caller's selection and the team-area flag, then hands the repositories to
 * the embedded picker and wires the button panel. If the picker reports that no area was fetched,
 * an error message appears and the action button is disabled. Callers read the changed areas
 * through the two getters, which pass on the picker's results.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.resources;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.dialogs.processareapicker
{
    /// <summary>
    /// Interaction logic for ProcessAreaSelectionDialog.xaml
    /// </summary>
    public partial class ProcessAreaSelectionDialog
    {
        public TeamAreaWorkingCopy SelectedTeamArea { get; private set; }

        public ProjectAreaWorkingCopy SelectedProjectArea { get; private set; }

        private bool showTeamAreas;

        private List<String> selectedProcessAreas = new List<string>();

        public ProcessAreaSelectionDialog(DependencyObject parent, bool showTeamAreas, List<String> _selectedProcessAreas, String title)
        {
            // The caller's list replaces the initial empty list and goes to the picker as given.
            selectedProcessAreas = _selectedProcessAreas;
            this.showTeamAreas = showTeamAreas;
            // Picker, ButtonPanel and the error elements exist only after this call, so it must
            // precede InitializeData.
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);

            List<ITeamRepository> repositories = new List<ITeamRepository>(2);
            repositories.AddRange(TeamPlatform.GetTeamRepositoryClient().GetConnectedTeamRepositories());

            InitializeData(repositories);

            this.Title = title;

        }

        private void InitializeData(List<ITeamRepository> repositories)
        {
            // Subscribed before SetRepositories, so a report raised during that call is still
            // handled.
            Picker.NoProcessAreaFetched += NoProcessAreaFetched;
            Picker.SetRepositories(repositories, showTeamAreas, selectedProcessAreas);
            ButtonPanel.SetActionHandler(this);
        }

        private void NoProcessAreaFetched(object sender, System.EventArgs e)
        {
            errorMessageTextBlock.Text = ProcessUIResources.ProjectAreas_NotConnected;
            ErrorMessageGrid.Visibility = Visibility.Visible;
            ButtonPanel.EnableActionButton = false;
        }

        public Dictionary<ProjectAreaWorkingCopy, bool> GetUpdatedProjectAreas()
        {
            return Picker.UpdatedProjectAreas;
        }

        public Dictionary<TeamAreaWorkingCopy, bool> GetUpdatedTeamAreas()
        {
            return Picker.UpdatedTeamAreas;
        }
    }
}
