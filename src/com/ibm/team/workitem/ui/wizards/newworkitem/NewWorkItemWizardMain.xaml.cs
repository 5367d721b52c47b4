/*
 * Hosts the new-work-item wizard in a navigation window and serves as its shared context, through
 * which the launcher and pages read and write ProjectArea and Type. Each constructor records an
 * optional repository restriction, notes whether a default project area exists, and picks the
 * starting area. It then navigates to a new launcher and parents the window to the caller's
 * window. When the launcher reports back, the chosen area and type are copied in and DialogResult
 * is set from whether the wizard finished. Setting ProjectArea also makes it the default when none
 * existed at construction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Navigation;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.projectareaselection;
using com.ibm.team.workitem.ui.wizards.common;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.workitem.ui.wizards.newworkitem
{
    /// <summary>
    /// Interaction logic for NewWorkItemWizardMain.xaml
    /// </summary>
    public partial class NewWorkItemWizardMain : NavigationWindow, INewWorkItemWizardContext
    {
        /// <summary>
        /// When null, connected areas from all repositories are offered.
        /// </summary>
        private readonly ITeamRepository restrictToRepository;
        private ProjectAreaWorkingCopy projectArea;
        /// <summary>
        /// Captured once per constructor, so later changes to the default are not seen by the
        /// ProjectArea setter.
        /// </summary>
        private readonly bool noDefaultArea;

        public NewWorkItemWizardMain(DependencyObject parent)
            : this(parent, (ITeamRepository)null, null)
        {
        }

        /// <summary>
        /// The repository restriction is taken from the area's parent; a null area means no
        /// restriction and the fallback area is used.
        /// </summary>
        public NewWorkItemWizardMain(DependencyObject parent, ProjectAreaWorkingCopy projectArea)
            : this(parent, projectArea != null ? projectArea.Parent : null, projectArea)
        {
        }

        public NewWorkItemWizardMain(DependencyObject parent, ITeamRepository repository, ProjectAreaWorkingCopy projectArea)
        {
            InitializeComponent();



            restrictToRepository = repository;
            noDefaultArea = ConnectedProjectAreas.DefaultInstance.GetDefaultProjectArea(true) == null;
            // With no area given, the first connected area is used, or null if none. When
            // restrictToRepository is set, only that repository's areas are considered.
            this.projectArea = projectArea ?? GetFallBackProjectArea();

            // projectArea is assigned before navigating because the launcher picks its first page
            // from it.
            var wizardLauncher = new NewWorkItemWizardLauncher(this);
            wizardLauncher.WizardReturn += wizardLauncher_WizardReturn;
            Navigate(wizardLauncher);

            WPFUtil.ParentToWin32Window(parent, this);
        }

        public NewWorkItemWizardMain(DependencyObject parent, ITeamRepository repository)
        {
            InitializeComponent();

            restrictToRepository = repository;
            // Starting with no area sends the launcher to the project area page.
            projectArea = null;
            noDefaultArea = ConnectedProjectAreas.DefaultInstance.GetDefaultProjectArea(true) == null;//No default area identified
            var wizardLauncher = new NewWorkItemWizardLauncher(this);
            wizardLauncher.WizardReturn += wizardLauncher_WizardReturn;
            Navigate(wizardLauncher);

            WPFUtil.ParentToWin32Window(parent, this);
        }

        public NewWorkItemWizardMain(DependencyObject parent, bool isProjectAreaStartPage)
        {
            InitializeComponent();

            // True starts with no area, so the project area page comes first. False uses the
            // fallback area, so the type page comes first when an area exists and its repository
            // is in NORMAL state.
            if (isProjectAreaStartPage)
            {
                projectArea = null;                
                restrictToRepository = null;
                noDefaultArea = ConnectedProjectAreas.DefaultInstance.GetDefaultProjectArea(true) == null;//No default area identified
            }
            else
            {
                projectArea = GetFallBackProjectArea();
                restrictToRepository = null;
                noDefaultArea = ConnectedProjectAreas.DefaultInstance.GetDefaultProjectArea(true) == null;//No default area identified
            }
            var wizardLauncher = new NewWorkItemWizardLauncher(this);
            wizardLauncher.WizardReturn += wizardLauncher_WizardReturn;
            Navigate(wizardLauncher);

            WPFUtil.ParentToWin32Window(parent, this);
        }

        private void wizardLauncher_WizardReturn(object sender, WizardReturnEventArgs e)
        {
            // If Data is not a wizard context, nothing is copied and DialogResult stays unset.
            INewWorkItemWizardContext context = e.Data as INewWorkItemWizardContext;

            if (context != null)
            {
                // Assigns through the ProjectArea setter, so this can also set the default project
                // area.
                ProjectArea = context.ProjectArea;
                Type = context.Type;
                // True only for WizardResult.Finished; any other result gives false.
                DialogResult = e.Result == WizardResult.Finished;
            }
        }

        private List<ProjectAreaWorkingCopy> GetConnectedProjectAreas()
        {
            List<ProjectAreaWorkingCopy> workingCopyList;
            if (restrictToRepository != null)
            {
                workingCopyList = ProjectAreaPicker.GetAllConnectedProjectAreas(restrictToRepository, false);
            }
            else
            {
                workingCopyList = ProjectAreaPicker.GetAllConnectedProjectAreas(false);
            }

            return workingCopyList;
        }

        /// <summary>
        /// Returns the first connected project area (of restrictToRepository when it is set), or
        /// null if there is none.
        /// </summary>
        private ProjectAreaWorkingCopy GetFallBackProjectArea()
        {
            List<ProjectAreaWorkingCopy> projectAreaWorkingCopies = GetConnectedProjectAreas();
            if (projectAreaWorkingCopies != null && projectAreaWorkingCopies.Count > 0)
            {
                // The first area in the order the picker returns them.
                return projectAreaWorkingCopies[0];
            }

            return null;
        }
        #region INewWorkItemWizardContext Members

        public ProjectAreaWorkingCopy ProjectArea
        {
            get { return projectArea; }
            set
            {
                projectArea = value;
                // Applies only when no default existed at construction; each later set overwrites
                // the default again.
                if (noDefaultArea)
                {
                    ConnectedProjectAreas.DefaultInstance.SetDefaultProjectArea(projectArea);
                }
            }
        }

        public WorkItemType Type
        {
            get; set;
        }

        /// <summary>
        /// Neither read nor written within this class.
        /// </summary>
        public ProjectAreaWorkingCopy LastProjectAreaUsed
        {
            get; set;
        }

        public List<ProjectAreaWorkingCopy> AvailableProjectAreas
        {
            get
            {
                // Recomputed on every get, so each call returns a freshly fetched list.
                List<ProjectAreaWorkingCopy> workingCopyList = GetConnectedProjectAreas();
                return workingCopyList;
            }
        }

        #endregion
    }
}
