using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.wizards.newworkitem;
using System.Windows.Controls.Primitives;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.ui.dialogs.lightweightworkitemcreator;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.workitem.ui.dialogs.workitemselection
{
    /// <summary>
    /// Provides a dialog window for work item picker
    /// </summary> 
    public partial class WorkItemSelectionDialog : com.ibm.team.foundation.ui.dialogs.RTCWindow
    {
        private readonly DependencyObject parentObject;

        /// <summary>
        /// Value to pass as multiSelection when several work items may be picked.
        /// </summary>
        public const bool MULTIPLE_SELECTION = true;

        /// <summary>
        /// Specifies whether the work item creation occurs
        /// </summary>
        private bool isWorkItemCreation;

        /// <summary>
        /// When either creation flag is set, CreateNewWorkItem returns null before opening the
        /// wizard, so creation yields no work item.
        /// </summary>
        private bool preCreation;

        private bool postCreation;

        /// <summary>
        /// Always read from the user control, so it follows project area changes made there or in
        /// the creation wizard.
        /// </summary>
        private ProjectAreaWorkingCopy projectArea
        {
            get
            {
                return workItemSelectionUserControl.ProjectArea;
            }
        }
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="parent">The parent window</param>
        private WorkItemSelectionDialog(DependencyObject parent)
        {
            InitializeComponent();
            com.ibm.team.foundation.ui.wpf.WPFUtil.ParentToWin32Window(parent, this);
            workItemSelectionUserControl.parentObject = parent;
            // Stays disabled until the user control reports a selection.
            workItemPickerOKButton.IsEnabled = false;

            this.Loaded += new RoutedEventHandler(WorkItemSelectionDialog_Loaded);
            workItemSelectionUserControl.OnSearchCompleted += new EventHandler<EventArgs>(SelectionControl_OnSearchCompleted);
            workItemSelectionUserControl.OnWorkItemsSelected += new EventHandler<EventArgs>(SelectionControl_OnWorkItemsSelected);
            workItemSelectionUserControl.OnWorkItemsDeselected += new EventHandler<EventArgs>(SelectionControl_OnWorkItemsDeselected);
            workItemSelectionUserControl.OnWorkItemDoubleClicked += new EventHandler<EventArgs>(SelectionControl_OnWorkItemDoubleClicked);
            SizeChanged += new SizeChangedEventHandler(WorkItemSelectionDialog_SizeChanged);
        }

        /// <summary>
        /// Default constructor that allow initialized the work item selection dialog. It uses the UI Telm Repository or MRU project area, if it can find.
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="multiSelection">Indicates if we want multiple selection</param>
        public WorkItemSelectionDialog(DependencyObject parent, bool multiSelection)
            : this(parent)
        {
            workItemSelectionUserControl.multipleSelection = multiSelection;
            workItemSelectionUserControl.enableProjectAreaMenuAlways = true;
            workItemSelectionUserControl.SetDefaultProjectArea();
        }

        /// <summary>
        /// Default constructor that allow initialized the work item selection dialog. It needs parent object and repository object in order to find the most recent project area.
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="repository">A repository</param>
        /// <param name="multiSelection">Indicates if we want multiple selection</param>
        /// <param name="useMRUProjectArea">Use MRU project area</param> 
        public WorkItemSelectionDialog(DependencyObject parent, ITeamRepository repository, bool multiSelection, bool useMRUProjectArea)
            : this(parent)
        {
            // With no repository given, the repository combo is filled and its current choice is
            // used instead.
            if (null == repository)
            {
                workItemSelectionUserControl.InitRepositoryCombo();
                repository = workItemSelectionUserControl.selRepository;
            }
            workItemSelectionUserControl.multipleSelection = multiSelection;
            ProjectAreaWorkingCopy pa = null;
            if (useMRUProjectArea)
            {
                pa = workItemSelectionUserControl.GetMRUProjectArea(repository);
            }
            // Without a most-recently-used project area, the picker is limited to the repository
            // and no project area is set.
            if (null != pa)
            {
                workItemSelectionUserControl.SetProjectArea(pa);
            }
            else
            {
                workItemSelectionUserControl.RestrictToRepository(repository);
            }
        }
        public WorkItemSelectionDialog(DependencyObject parent, ITeamRepository repository, bool multiSelection)
            : this(parent, repository, multiSelection, false)
        {
        }

        /// <summary>
        /// Default constructor that allow initialized the work item selection dialog. It will use the projectarea provided.
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="projectArea">The project area that we want work items from</param>
        /// <param name="multiSelection">Indicates if we want multiple selection</param> 
        public WorkItemSelectionDialog(DependencyObject parent, ProjectAreaWorkingCopy projectArea, bool multiSelection)
            : this(parent)
        {
            workItemSelectionUserControl.multipleSelection = multiSelection;
            workItemSelectionUserControl.SetProjectArea(projectArea);
        }

        /// <summary>
        /// The handler when click the OK button.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event arguments</param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The MRU list is updated here and on double-click, but not when a new work item is
            // created.
            workItemSelectionUserControl.UpdateMRUList();
            this.DialogResult = true;
        }

        /// <summary>
        /// The handler for work item creation.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The parameters of the event.</param>
        private void CreateWorkItem_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog as accepted; GetResults sees this flag and runs the creation flow
            // instead of reading the selection.
            isWorkItemCreation = true;
            this.DialogResult = true;
        }

        private void WorkItemSelectionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // With no project area, the project area combo is disabled once the window has loaded.
            if (null == projectArea && null != workItemSelectionUserControl && null != workItemSelectionUserControl.ProjectAreaSelectionCombo)
            {
                workItemSelectionUserControl.ProjectAreaSelectionCombo.IsEnabled = false;
            }
        }

        private void SelectionControl_OnSearchCompleted(object sender, EventArgs e)
        {
            Image_Info.Visibility = Visibility.Visible;
            this.foundDescription.Text = workItemSelectionUserControl.GetSearchResultDescription();
        }

        private void SelectionControl_OnWorkItemsSelected(object sender, EventArgs e)
        {
            workItemPickerOKButton.IsEnabled = true;
        }

        private void SelectionControl_OnWorkItemsDeselected(object sender, EventArgs e)
        {
            workItemPickerOKButton.IsEnabled = false;
        }

        private void SelectionControl_OnWorkItemDoubleClicked(object sender, EventArgs e)
        {
            workItemSelectionUserControl.UpdateMRUList();
            this.DialogResult = true;
        }

        private void WorkItemSelectionDialog_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the user control as wide as its grid cell whenever the window is resized.
            workItemSelectionUserControl.Width = WorkItemSelectionUserControlGrid.ActualWidth;
        }

        /// <summary>
        /// This function gets the work item selected.
        /// It returns null when the work item selection dialog is canceled. 
        /// </summary>
        /// <returns>A WorkItemSummary or null</returns>
        public WorkItemSummary GetSingleWorkItem()
        {
            // Blocks until the dialog closes; the result is read only when DialogResult is true.
            com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialogOverridableByChildren(this);

            List<WorkItemSummary> results = null;
            // DialogResult is a bool?, so a null result counts as canceled.
            if ((bool)(this.DialogResult == true))
            {
                // Only the first item is returned, even if the control allowed more than one to be
                // selected.
                results = GetResults();
                if (results != null && results.Count > 0)
                {
                    return results[0];
                }
            }
            return null;
        }

        /// <summary>
        /// This function gets the work item selected.
        /// It returns null when the work item selection dialog is canceled. 
        /// </summary>
        /// <returns>A collection of WorkItemSummary or null</returns>
        public List<WorkItemSummary> GetMultipleWorkItems()
        {
            RTCTrace.Msg(TraceLevel.Info, "In GetMultipleWorkItems");
            com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialogOverridableByChildren(this);

            if ((bool)(this.DialogResult == true))
            {
                return GetResults();
            }
            return null;
        }

        /// <summary>
        /// This function gets the selected work item. 
        /// It returns null when the work item selection dialog is canceled. 
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <returns>A WorkItemSummary or null</returns>
        public static WorkItemSummary GetWorkItem(DependencyObject parent)
        {
            WorkItemSelectionDialog dialog = new WorkItemSelectionDialog(parent, false);
            return dialog.GetSingleWorkItem();
        }

        /// <summary>
        /// This function gets the selected work item. 
        /// It returns null when the work item selection dialog is canceled. 
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <returns>A collection of WorkItemSummary or null</returns>
        public static List<WorkItemSummary> GetWorkItems(DependencyObject parent)
        {
            WorkItemSelectionDialog dialog = new WorkItemSelectionDialog(parent, true);
            return dialog.GetMultipleWorkItems();
        }

        /// <summary>
        /// This function gets the work item selected.
        /// It returns null when the work item selection dialog is canceled. 
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="repository">The repository to be used</param>
        /// <returns>A WorkItemSummary or null</returns>
        public static WorkItemSummary GetWorkItem(DependencyObject parent, ITeamRepository repository)
        {
            WorkItemSelectionDialog dialog = new WorkItemSelectionDialog(parent, repository, false);
            return dialog.GetSingleWorkItem();
        }

        /// <summary>
        /// This function gets the work item selected.
        /// It returns null when the work item selection dialog is canceled. 
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="repository">The repository to be used</param>
        /// <returns>A collection of WorkItemSummary or null</returns>
        public static List<WorkItemSummary> GetWorkItems(DependencyObject parent, ITeamRepository repository)
        {
            WorkItemSelectionDialog dialog = new WorkItemSelectionDialog(parent, repository, true);
            return dialog.GetMultipleWorkItems();
        }

        /// <summary>
        /// This function gets the selected work item. 
        /// It returns null when the work item selection dialog is canceled. 
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="projectArea">The projectArea</param>
        /// <returns>A WorkItemSummary or null</returns>
        public static WorkItemSummary GetWorkItem(DependencyObject parent, ProjectAreaWorkingCopy projectArea)
        {
            WorkItemSelectionDialog dialog = new WorkItemSelectionDialog(parent, projectArea, false);
            return dialog.GetSingleWorkItem();
        }

        /// <summary>
        /// This function gets the selected work item. 
        /// It returns null when the work item selection dialog is canceled. 
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="projectArea">The projectArea</param>
        /// <returns>A collection of WorkItemSummary or null</returns>
        public static List<WorkItemSummary> GetWorkItems(DependencyObject parent, ProjectAreaWorkingCopy projectArea)
        {
            WorkItemSelectionDialog dialog = new WorkItemSelectionDialog(parent, projectArea, true);
            return dialog.GetMultipleWorkItems();
        }

        /// <summary>
        /// Runs the creation flow without showing this dialog and returns an empty list, never
        /// null, when nothing was created.
        /// </summary>
        public List<WorkItemSummary> GetNewWorkItem(string initialSummary, string initialDescription)
        {
            var results = new List<WorkItemSummary>();
            WorkItemSummary summary = CreateNewWorkItem(initialSummary, initialDescription);
            if (summary != null)
            {
                results.Add(summary);
            }
            return results;
        }

        /// <summary>
        /// This function gets the selected work item(s).
        /// </summary>
        /// <returns>A collection of work item summary</returns>
        public List<WorkItemSummary> GetResults()
        {
            // Every result, created or selected, is added to the history before it is returned.
            List<WorkItemSummary> results = new List<WorkItemSummary>();
            if (isWorkItemCreation)
            {
                // Creation here opens its own modal wizard and creation dialogs after this window
                // has closed.
                WorkItemSummary summary = CreateNewWorkItem(string.Empty, string.Empty);
                if (summary != null)
                {
                    results.Add(summary);
                }
            }
            else
            {
                results = workItemSelectionUserControl.GetWorkItems();
            }
            WorkItemSelector.AddToHistory(results);
            return results;
        }

        public void SetPreCreation(bool _preCreation)
        {
            preCreation = _preCreation;
        }

        public void SetPostCreation(bool _postCreation)
        {
            postCreation = _postCreation;
        }

        public void SetWindowStyle(WindowStyle style)
        {
            this.WindowStyle = style;
        }

        /// <summary>
        /// Show controls to allow switch project area
        /// </summary>
        public void EnableProjectAreaSelection()
        {
            workItemSelectionUserControl.ShowConnect2PaButton();
        }

        /// <summary>
        /// Also shows the project area button, so the remember box never appears without it.
        /// </summary>
        public void EnableRememberSelectionCheck()
        {
            workItemSelectionUserControl.ShowConnect2PaButton();
            workItemSelectionUserControl.ShowRememberWorkItemSelectionBox();
        }

        public bool IsRememberSelectionChecked()
        {
            return workItemSelectionUserControl.RememberSelectedWI;
        }

        /// <summary>
        /// Null or empty text leaves the description collapsed; otherwise it takes the height of
        /// the create-link line.
        /// </summary>
        public void setDescription(string description)
        {
            if (!string.IsNullOrEmpty(description))
            {
                DescriptionTextBlock.Height = CreateNewWorkItemTextBlock.Height;
                DescriptionTextBlock.Margin = new Thickness(10, 5, 10, 0);
                DescriptionTextBlock.Text = description;
                DescriptionTextBlock.Visibility = Visibility.Visible;
            }
        }

        private WorkItemSummary CreateNewWorkItem(string initialSummary, string initialDescription)
        {

            // Reports the missing project area to the user and returns null, so the caller gets no
            // new work item.
            if (null == projectArea)
            {
                MessageDialog.Info(this.parentObject, this.Title, WorkItemUILibraryResources.LighweightWorkItemCreator_CONTEXT_PROJECTAREA_NULL);
                return null;
            }
            if (preCreation)
            {
                return null;
            }
            if (postCreation)
            {
                return null;
            }
            NewWorkItemWizardMain wizard = new NewWorkItemWizardMain(this.parentObject, projectArea);
            WorkItemType workItemType = null;

            com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialog(wizard);
            // The wizard may switch project areas, so the control is updated first and the context
            // below is built from the new area.
            if ((bool)(wizard.DialogResult == true))
            {
                //The selected project area might have changed in the wizard
                workItemSelectionUserControl.SetProjectArea(wizard.ProjectArea);
                workItemType = wizard.Type;
            }
            else
            {
                return null;
            }

            LightweightWorkItemCreationContext context = new LightweightWorkItemCreationContext(projectArea);
            // Throws instead of returning null, so callers of GetResults or GetNewWorkItem must
            // handle the exception.
            if (!context.IsProjectAreaSet)
            {
                throw new Exception(WorkItemUILibraryResources.LighweightWorkItemCreator_CONTEXT_PROJECTAREA_NULL);
            }
            if (wizard != null)
            {
                // Built from the type picked in the wizard, which is set whenever this line is
                // reached because a canceled wizard has already returned.
                context.WorkItemType = new UIItemDTO() { Id = workItemType.Identifier, Label = workItemType.DisplayName, IsArchived = false };
            }
            {
                ILightWeightWorkitemUIProvider uiProvider = LightWeightWorkitemHelper.LightWeightWorkitemUIProvider;
                {
                    Window dialog = uiProvider.GetLightWeightWorkitemCreationDialog(this.parentObject, context, initialSummary, initialDescription);

                    if (dialog != null)
                    {
                        com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialogOverridableByChildren(dialog);
                        if ((bool)(dialog.DialogResult == true))
                        {
                            // Returns the item the UI provider reports as created, and only when
                            // its dialog closed as accepted.
                            return uiProvider.CreatedWorkItem;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the handlers added in the constructor and lets the user control release its
        /// resources after the window closes.
        /// </summary>
        private void WorkItemSelectionDialog_OnClosed(object sender, EventArgs e)
        {
            workItemSelectionUserControl.OnSearchCompleted -= new EventHandler<EventArgs>(SelectionControl_OnSearchCompleted);
            workItemSelectionUserControl.OnWorkItemsSelected -= new EventHandler<EventArgs>(SelectionControl_OnWorkItemsSelected);
            workItemSelectionUserControl.OnWorkItemsDeselected -= new EventHandler<EventArgs>(SelectionControl_OnWorkItemsDeselected);
            workItemSelectionUserControl.OnWorkItemDoubleClicked -= new EventHandler<EventArgs>(SelectionControl_OnWorkItemDoubleClicked);
            workItemSelectionUserControl.Cleanup();
        }
    }
}
