using System.Collections.Generic;
using System.Windows;

using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.usercontrols.userteamareapicker;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Picks the new owner of a component: a contributor, a team area or a project area of the
    /// component's repository.
    /// </summary>
    public partial class ComponentOwnerPickerDialog : RTCDialog
    {
        private ContributorDTO contributor;
        private TeamAreaWorkingCopy teamArea;
        private ProjectAreaWorkingCopy projectArea;

        public ContributorDTO SelectedContributor { get; private set; }

        public TeamAreaWorkingCopy SelectedTeamArea { get; private set; }

        public ProjectAreaWorkingCopy SelectedProjectArea { get; private set; }

        /// <summary>
        /// True when a team area was picked and the component is to be visible to that team only.
        /// </summary>
        public bool RestrictedToTeamArea { get; private set; }

        public ComponentOwnerPickerDialog(DependencyObject parent, ITeamRepository repository, bool showRestrictToTeamArea, string componentName)
        {
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);

            Title = ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNERSHIP_TITLE;
            TextBlock_SelectOwner.Text = componentName;
            CheckBox_RestrictToTeamArea.Visibility = showRestrictToTeamArea ? Visibility.Visible : Visibility.Collapsed;

            ButtonPanel.SetActionHandler(this);
            ButtonPanel.EnableActionButton = false;

            Picker.UserTeamAreaSelected += UserTeamAreaSelected;
            Picker.SetRepositories(new List<ITeamRepository> { repository });
        }

        private void UserTeamAreaSelected(object sender, UserTeamAreaSelectedEventArgs e)
        {
            contributor = e.Contributor;
            teamArea = e.TeamArea;
            projectArea = e.ProjectArea;
            // Only a team area owner can restrict the component to its team.
            CheckBox_RestrictToTeamArea.IsEnabled = teamArea != null;
            ButtonPanel.EnableActionButton = true;
        }

        public override void PerformAction()
        {
            // The selection is published only on the action, so a canceled dialog leaves all
            // three owners null.
            SelectedContributor = contributor;
            SelectedTeamArea = teamArea;
            SelectedProjectArea = projectArea;
            RestrictedToTeamArea = teamArea != null && CheckBox_RestrictToTeamArea.IsChecked == true;

            base.PerformAction();
        }
    }
}
