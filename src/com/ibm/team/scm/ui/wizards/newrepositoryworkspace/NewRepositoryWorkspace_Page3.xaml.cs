/*
 * Shows the components of the wizard's seed stream so the user can choose which ones the new
 * workspace gets, and records that choice in the shared wizard data. The constructor fetches the
 * components through a blocking operation runner and reports progress as 10, 80 and 10 units. It
 * then marshals the result onto the UI thread to refill the observable list that backs the list
 * box. WorkerComplete clears the list and disables Finish on cancellation or error. Selection
 * changes copy the selected items into the wizard data, and Finish stores the load choice before
 * returning the data to the controller.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    /// <summary>
    /// Interaction logic for NewRepositoryWorkspacePage3.xaml
    /// </summary>
    public partial class NewRepositoryWorkspace_Page3 : RTCPage
    {
        #region fields

        /// <summary>
        /// Shared with the other wizard pages; this page reads SeedStream and writes the Components
        /// list and the Load flag.
        /// </summary>
        private readonly NewWorkspaceWizardData data;

        /// <summary>
        /// Items source of the list box; it is filled only on the UI thread, through
        /// Dispatcher.Invoke.
        /// </summary>
        public WorkerThreadObservableCollection<com.ibm.team.scm.Component> ComponentListSource = new WorkerThreadObservableCollection<com.ibm.team.scm.Component>();

        #endregion

        /// <summary>
        /// Constructor for the base wizard
        /// </summary>
        public NewRepositoryWorkspace_Page3(NewRepositoryWorkspaceWizardController controller):base(controller)
        {
            data = this.Controller.WizardData as NewWorkspaceWizardData;
            // The page binds to the shared wizard data, so the XAML bindings see it as soon as
            // InitializeComponent creates them.
            this.DataContext = data;

            InitializeComponent();

            // This must follow InitializeComponent, because the list box is created there.
            ListBox_Components.ItemsSource = ComponentListSource;

            ProgressMonitorDialog monitor = new ProgressMonitorDialog(Controller.Parent as System.Windows.FrameworkElement, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE);
            // Runs the fetch with the seed stream as input and WorkerComplete as the completion
            // callback.
            OperationRunner<StreamWorkingCopy, object> runner = new OperationRunner<StreamWorkingCopy, object>(monitor) { IsBlocking = true };

            runner.Run(delegate(StreamWorkingCopy stream, IProgressMonitor progress)
            {
                // Total work is 100 units: 10 up front, 80 delegated to the fetch through a
                // sub-monitor, and 10 in finally, so the count reaches 100 even if the fetch
                // throws.
                progress = ProgressMonitorUtil.BeginWork(progress, SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 100);
                try
                {
                    progress.Worked(10);
                    List<com.ibm.team.scm.Component> components = FetchComponentsForStream(stream, new SubProgressMonitor(progress, 80));

                    // The delegate runs off the UI thread, so the collection is changed through
                    // the dispatcher; Invoke waits until the list has been refilled.
                    Dispatcher.Invoke(DispatcherPriority.Normal, new UpdateComponentSource(delegate
                    {
                        // Clearing first replaces any earlier contents instead of appending to
                        // them.
                        ComponentListSource.Clear();
                        foreach (com.ibm.team.scm.Component component in components)
                        {
                            ComponentListSource.Add(component);
                        }
                    }));

                    // No result value is needed, because the components reach the page through the
                    // collection.
                    return null;
                }
                finally
                {
                    progress.Worked(10);
                    progress.Done();
                }
            }, data.SeedStream, WorkerComplete);

        }

        /// <summary>
        /// Constructor with additional parameter for plugin use
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="hideLoadMessage"></param>
        public NewRepositoryWorkspace_Page3(NewRepositoryWorkspaceWizardController controller, bool hideLoadMessage, String titleString)
            : this(controller)
        {
            // With the flag set, the load check box is hidden and the title is replaced; otherwise
            // titleString is ignored.
            if (hideLoadMessage)
            {
                CheckBox_Load.Visibility = Visibility.Collapsed;
                this.WindowTitle = titleString;
            }
        }

        /// <summary>
        /// Matches the parameterless anonymous delegates passed to Dispatcher.Invoke.
        /// </summary>
        public delegate void UpdateComponentSource();

        private void WorkerComplete(StreamWorkingCopy stream, object result,
                    bool isCancelled, Exception error)
        {
            try
            {
                // A successful run leaves the list and the buttons as the worker set them.
                if (isCancelled || error != null)
                {
                    Dispatcher.Invoke(DispatcherPriority.Normal, new UpdateComponentSource(delegate
                    {
                        ComponentListSource.Clear();
                        Button_Finish.IsEnabled = false;
                    }));
                    // Cancellation only clears the list, while an error also shows a dialog.
                    if (error != null)
                    {
                        ExceptionHandler.Handle(Controller.Parent, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE,
                            SCMUILibraryResources.FETCHING_COMPONENTS_ERROR, error);

                        Button_Finish.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while clearing or reporting are traced rather than rethrown from the
                // completion callback.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "NewRepositoryWorkspace_Page3::WorkerComplete: error " + ex);
            }
        }

        private List<com.ibm.team.scm.Component> FetchComponentsForStream(StreamWorkingCopy stream, IProgressMonitor monitor)
        {
            List<com.ibm.team.scm.Component> comps = null;
            try
            {
                ProjectAreaWorkingCopy projectArea = stream.ParentProjectArea;
                // Queries the components using the project area's Parent and the stream's DTO; the
                // monitor passed in is the 80-unit slice.
                com.ibm.team.scm.Component[] comparr = ScmClient.DefaultInstance.GetComponentsByWorkspace(projectArea.Parent, stream.DTO, monitor);
                // A null or empty array leaves comps null.
                if (comparr != null && comparr.Length > 0)
                {
                    comps = new List<com.ibm.team.scm.Component>(comparr);
                }
            }
            catch (TeamRepositoryException e)
            {
                // Repository errors are traced and yield an empty list, so the page shows no
                // components; other exceptions propagate out of the worker delegate.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e);
            }

            // The result is never null, so the caller can enumerate it directly.
            return (comps != null) ? comps : new List<com.ibm.team.scm.Component>();
        }

        private void ListBox_Components_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The list is rebuilt from the full current selection each time, so Components mirrors
            // the list box; for example, selecting 3 items and then deselecting 1 leaves 2
            // entries.
            data.Components.Clear();
            for (int i = 0; i < ListBox_Components.SelectedItems.Count; i++)
            {
                com.ibm.team.scm.Component selected = ListBox_Components.SelectedItems[i] as com.ibm.team.scm.Component;
                data.Components.Add(selected);
            }
        }

        #region button_methods

        private void OnClickDeselectAllButton(object sender, System.Windows.RoutedEventArgs e)
        {
            ListBox_Components.UnselectAll();
        }

        private void OnClickSelectAllButton(object sender, System.Windows.RoutedEventArgs e)
        {
            ListBox_Components.SelectAll();
        }
        private void OnClickBackButton(object sender, System.Windows.RoutedEventArgs e)
        {
            GoBack();
        }

        private void OnClickCancelButton(object sender, System.Windows.RoutedEventArgs e)
        {
            Cancel();
        }

        private void OnClickFinishButton(object sender, System.Windows.RoutedEventArgs e)
        {
            NewWorkspaceWizardData wizardData = this.Controller.WizardData as NewWorkspaceWizardData;
            if (wizardData != null)
            {
                if (CheckBox_Load.IsChecked != null)
                {
                    // IsChecked is a nullable bool, and a null (indeterminate) state leaves Load
                    // unchanged.
                    wizardData.Load = (bool)CheckBox_Load.IsChecked;
                }
            }
            // Returns the shared wizard data with result FINISH, carrying the components and the
            // load choice set above.
            this.Controller.OnReturn(this, new com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.FINISH, this.Controller.WizardData));
        }

        private void ListBox_Components_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Every component starts out selected when the list box loads.
            ListBox_Components.SelectAll();
        }

        #endregion
    }
}
