/*
 * A modal dialog for choosing a project area or team area, through a picker control over either
 * one given repository or all connected ones. Each constructor sets showTeamAreas before
 * InitializeComponent and ends in InitializeData, which gives the repository list to the picker
 * and subscribes to its selection and no-result events. Selection events keep at most one of
 * teamArea and projectArea non-null and enable the action button. PerformAction copies them to the
 * public Selected properties before calling the base action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.resources;
using com.ibm.team.repository.common;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.repository.client;

namespace com.ibm.team.process.ui.dialogs.processareapicker
{
    /// <summary>
    /// Dialog displaying choice of project area or team area.
    /// </summary>
    public partial class ProcessAreaPickerDialog : RTCDialog
    {
        /// <summary>
        /// Retrieve the selected team area.
        /// </summary>
        public TeamAreaWorkingCopy SelectedTeamArea 
        { 
            // Assigned only in PerformAction, so it stays null when the dialog is cancelled.
            get; 
            private set; 
        }

        /// <summary>
        /// Retrieve the selected project area.
        /// </summary>
        public ProjectAreaWorkingCopy SelectedProjectArea 
        { 
            get; 
            private set; 
        }

        /// <summary>
        /// Pending choice from the picker, exposed only when the action is performed.
        /// </summary>
        private TeamAreaWorkingCopy teamArea;
        private ProjectAreaWorkingCopy projectArea;

        bool showTeamAreas;

        /// <summary>
        /// Shows every repository currently connected; the list's capacity of 2 is only an initial
        /// size.
        /// </summary>
        public ProcessAreaPickerDialog(DependencyObject parent, bool showTeamAreas)
        {
            this.showTeamAreas = showTeamAreas;

            InitializeComponent();

            //make this a dialog
            WPFUtil.ParentToWin32Window(parent, this);

            //get all currently connected repos
            List<ITeamRepository> repositories = new List<ITeamRepository>(2);
            repositories.AddRange(TeamPlatform.GetTeamRepositoryClient().GetConnectedTeamRepositories());

            //initialize data
            InitializeData(repositories);
        }

        /// <summary>
        /// Defaults to showing team areas.
        /// </summary>
        public ProcessAreaPickerDialog(DependencyObject parent) : this(parent, true)
        {
        }

        /// <summary>
        /// Title and label are set after the chained constructor, so they override the XAML
        /// defaults.
        /// </summary>
        public ProcessAreaPickerDialog(DependencyObject parent, bool showTeamAreas, string title,string textLabel) : this(parent, showTeamAreas)
        {
            this.Title = title;
            this.selectPaOrTaTextBlock.Text = textLabel;
        }

        /// <summary>
        /// Limits the picker to the single repository given.
        /// </summary>
        public ProcessAreaPickerDialog(DependencyObject parent, ITeamRepository repository, bool showTeamAreas)
        {
            this.showTeamAreas = showTeamAreas;

            InitializeComponent();

            //make this a dialog
            WPFUtil.ParentToWin32Window(parent, this);

            //get initial repository
            List<ITeamRepository> repositories = new List<ITeamRepository>(1);
            repositories.Add(repository);

            //initialize data
            InitializeData(repositories);
        }

        private void InitializeData(List<ITeamRepository> repositories)
        {
            //initialize the picker
            this.Picker.SetRepositories(repositories, showTeamAreas);

            // initialize the dialog button panel
            ButtonPanel.SetActionHandler(this);

            //subscribe to selection changed event from picker
            this.Picker.ProcessAreaSelected += ProcessAreaSelected;

            // attach a handler to the "NoProcessAreaFetched" event
            this.Picker.NoProcessAreaFetched += NoProcessAreaFetched;
        }

        /// <summary>
        /// A team area takes precedence; otherwise the project area is kept and the team area
        /// cleared. Selecting a team area and then a project area therefore leaves only the project
        /// area.
        /// </summary>
        private void ProcessAreaSelected(object sender, com.ibm.team.process.ui.usercontrols.processareapicker.ProcessAreaSelectedEventArgs e)
        {
            if (e.TeamArea != null)
            {
                this.teamArea = e.TeamArea;
                this.projectArea = null;
            }
            else
            {
                this.projectArea = e.ProjectArea;
                this.teamArea = null;
            }
            ButtonPanel.EnableActionButton = true;
        }

        /// <summary>
        /// Shows the error grid when the picker finds no areas; the action button is not touched
        /// here.
        /// </summary>
        private void NoProcessAreaFetched(object sender, EventArgs e)
        {
            this.errorMessageTextBlock.Text = ProcessUIResources.ProjectArea_NoEntriesAvailable;
            this.ErrorMessageGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Copies the pending choice so callers read SelectedProjectArea or SelectedTeamArea, one
        /// of which is null.
        /// </summary>
        public override void PerformAction()
        {
            this.SelectedProjectArea = this.projectArea;
            this.SelectedTeamArea = this.teamArea;

            base.PerformAction();
        }
    }
}
