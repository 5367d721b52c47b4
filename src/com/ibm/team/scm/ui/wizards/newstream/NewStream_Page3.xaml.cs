using System.Collections.Generic;
using System.Diagnostics;

using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.resources;

using System.Windows;
using System.Windows.Controls;

using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui;
using System;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.common;
using com.ibm.team.scm.ui.itemssources;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.scm.ui.wizards.newstream
{
    /// <summary>
    /// Page 3 of the New Repository Stream wizard, prompting the user for components to include in the stream
    /// </summary>
    public partial class NewStream_Page3 : RTCPage
    {
        /// <summary>
        /// Static and bound through x:Static in the XAML, so all instances of this page share one
        /// list. Each fetch clears it first so stale components from an earlier seed workspace do
        /// not remain.
        /// </summary>
        public static WorkerThreadObservableCollection<Component> ComponentListSource = new WorkerThreadObservableCollection<Component>();

        public NewStream_Page3(NewStreamWizardController controller)
            : base(controller)
        {
            InitializeComponent();
            ButtonPanel.SetNavigationHandler(this);

            NewStreamWizardData wizardData = this.Controller.WizardData as NewStreamWizardData;
            this.DataContext = wizardData;
            // The components message is shown only when the seed is a workspace, not a stream.
            if (!wizardData.SeedWorkspace.Stream)
                this.TextBox_Components.Text = SCMUILibraryResources.NEW_STREAM_FROM_WORKSPACE_COMPONENTS_AVAILABLE;

            // Fetch the components of the seed workspace using the service and a "progress monitor".
            OperationRunner<Workspace, object> runner = new OperationRunner<Workspace, object>(
                new ProgressMonitorDialog(this.Controller.Parent as FrameworkElement, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE)) ;
            // Make sure the OperationRunner will block and so the user cannot interact with the parent until
            // the operation is done.
            // This is better than disabling the parent because it is always enabled (because of the blocking) and yet it ensures
            // that the user cannot start another operation before this one has completed. Indeed, this can break in certain circumstances.
            runner.IsBlocking = true;

            // Runs off the UI thread. The 100 units are split 10 before, 80 for the fetch and 10
            // in finally, so the monitor always reaches Done even if the fetch throws.
            OperationRunner<Workspace, object>.RunWithProgress
            fetchComponentsWork = (stream, monitor) =>
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                    SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 100);
             
                try
                {
                    monitor.Worked(10);

                    List<Component> components = FetchComponents(stream, new SubProgressMonitor(monitor, 80));

                    // The list is filled on the dispatcher thread because the ListBox is bound to
                    // it. Dispatcher.Invoke waits until the update has run before the work
                    // returns.
                    UpdateComponentSource action = new UpdateComponentSource(
                        delegate()
                    {
                        ComponentListSource.Clear();
                        foreach (Component component in components)
                        {
                            ComponentListSource.Add(component);
                        }
                    });
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, action);
                    return null;
                }
                finally
                {
                    monitor.Worked(10);
                    monitor.Done();
                }
            };

            // The seed workspace is passed as input to the work delegate; WorkerComplete receives
            // it back along with the result.
            runner.Run(fetchComponentsWork, wizardData.SeedWorkspace, this.WorkerComplete);
        }
        public delegate void UpdateComponentSource();

        /// <summary>
        /// Success needs no action here because the work already filled the list. On cancel or
        /// error the list is emptied and Finish is turned off.
        /// </summary>
        private void WorkerComplete(Workspace workspace,
                                    object result,
                                    bool isCancelled,
                                    Exception error)
        {
            // Any failure here is only traced, so a problem while handling an error cannot escape
            // the completion callback.
            try
            {
                if ((isCancelled) || (error != null))
                {
                    // Successfully cancelled, or there was an error - clear the listbox
                    UpdateComponentSource action = new UpdateComponentSource(
                        delegate()
                    {
                        ComponentListSource.Clear();
                        ButtonPanel.EnableFinishButton = false;
                    });
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, action);
                    if (error != null)
                    {
                        ExceptionHandler.Handle(Controller.Parent,
                                                SCMUILibraryResources.FETCHING_COMPONENTS_TITLE,
                                                SCMUILibraryResources.FETCHING_COMPONENTS_ERROR,
                                                error);
                        // Set outside the dispatcher call, unlike the matching line in the action
                        // above.
                        ButtonPanel.EnableFinishButton = false;
                    }
                }
            }
            catch (System.Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "NewRepositoryWorkspace_Page3::WorkerComplete: error " + e);
            }
        }

        /// <summary>
        /// Never returns null. A null or empty result or a TeamRepositoryException gives an empty
        /// list, and the exception is traced rather than shown.
        /// </summary>
        private List<Component> FetchComponents(Workspace workspace, IProgressMonitor monitor)
        {
            NewStreamWizardData data = this.Controller.WizardData as NewStreamWizardData;

            List<Component> components = null;

            try
            {
                Component[] allComponents = ScmClient.DefaultInstance.GetComponentsByWorkspace(data.SourceRepository, workspace, monitor);
                if (allComponents != null && allComponents.Length > 0)
                {
                    components = new List<Component>(allComponents);
                    return components;
                }
            }
            catch (TeamRepositoryException e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e);
            }
            return new List<Component>();
        }


        /// <summary>
        /// Invoked when the user changes the selection in the list of components in the
        /// listbox.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">Details of the collection change</param>
        private void ListBox_Components_SelectionChanged(object sender,
                                                          SelectionChangedEventArgs e)
        {
            // Rebuilds data.Components from the full current selection each time, so it always
            // mirrors the list box exactly.
            NewStreamWizardData data = this.Controller.WizardData as NewStreamWizardData;
            data.Components.Clear();

            for (int i = 0; i < this.ListBox_Components.SelectedItems.Count; i++)
            {
                Component component = this.ListBox_Components.SelectedItems[i] as Component;
                data.Components.Add(component);
            }
        }
        /// <summary>
        /// Invoked when the user clicks the "Deselect All" button.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">Details of the routed event</param>
        private void OnClickDeselectAllButton(object sender, RoutedEventArgs e)
        {
            ListBox_Components.UnselectAll();
        }

        /// <summary>
        /// Invoked when the user clicks the Select All button.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">Details of the routed event</param>
        private void OnClickSelectAllButton(object sender, RoutedEventArgs e)
        {
            ListBox_Components.SelectAll();
        }

        /// <summary>
        /// All components start selected; SelectAll raises SelectionChanged, which fills
        /// data.Components.
        /// </summary>
        private void ListBox_Components_Loaded(object sender, RoutedEventArgs e)
        {
            ListBox_Components.SelectAll();
        }

        public override void Finish()
        {
            this.Controller.OnReturn(this, new com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.Finished, Controller.WizardData));
        }

    }
}
