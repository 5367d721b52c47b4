/*
 * Wizard page that lists the baselines of one component so the user can pick one. The constructor
 * starts fetching at once through an OperationRunner with a progress dialog, and WorkerCompleted
 * adds the results to data.AllBaselinesForComponent. The page's DataContext is set to that data.
 * Selecting a list item stores it in data.SelectedBaseline and updates Finish and Next. The
 * hierarchy checkbox appears only when replacing a component on a repository with component
 * hierarchy enabled, and it sets data.IsHierarchicalOperation. Finish saves that choice for
 * replacements and hands the data to the controller's RunBeforeOperation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.common.preferences;

namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
    public partial class SelectionWizard_Page2_1_1 : RTCPage
    {
        private SelectionWizardData data;
        /// <summary>
        /// Captured once in the constructor from the repository URI; it decides both the checkbox
        /// visibility and the default hierarchical setting.
        /// </summary>
        private readonly bool isComponentHierarchySupported;

        public SelectionWizard_Page2_1_1(SelectionWizardController controller)
        {
            this.Controller = controller;
            this.data = this.Controller.WizardData as SelectionWizardData;
            this.InitializeComponent();

            if (data != null && !string.IsNullOrEmpty(data.title))
                this.WindowTitle = data.title;

            isComponentHierarchySupported = ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(data.Repository.ConnectionInfo.RepositoryURI);
            ButtonPanel.SetNavigationHandler(this);
            checkbox_replaceHierarchy.Content = SCMUILibraryResources.ReplaceBaselineHierarchyMessage;
            checkbox_replaceHierarchy.Visibility = data.ReplaceComponent && isComponentHierarchySupported ? Visibility.Visible : Visibility.Collapsed;
            this.DataContext = data;
            // The list lives on the shared data object, so it is emptied before each fetch to
            // avoid adding to results from an earlier visit.
            data.AllBaselinesForComponent.Clear();
            if (data.ReplaceComponent)
                data.IsHierarchicalOperation = isComponentHierarchySupported && ScmPreferences.Instance.ReplaceBaselineWithHierarchy;
            Loaded += OnPageLoad;
            // The fetch is started from the constructor, before the page is loaded.
            this.GetBaselines();
        }

        private void OnPageLoad(object sender, RoutedEventArgs e)
        {
            checkbox_replaceHierarchy.IsChecked = data.IsHierarchicalOperation;
        }

        private void GetBaselines()
        {
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(Controller.Parent, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE);
            OperationRunner<object, BaselineDTO[]> op = new OperationRunner<object, BaselineDTO[]>(progressViewer);
            op.IsBlocking = true;
            op.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    // Ten work units in total: 1 on start, 8 passed to the sub-monitor for
                    // GetBaselines, and 1 in the finally block.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_BASELINES_MESSAGE, 10);

                    monitor.Worked(1); // Started Work

                    try
                    {
                        var componentItemId = string.Empty;

                        // We could be here replace or rebasing or creating a broken link.
                        // Therefore, if the data.ComponentToReplace is not null then we know we are replacing.
                        if (data.ComponentToReplace != null)    // replace
                        {
                            componentItemId = data.ComponentToReplace.ItemId;
                            // Only the replace path sets the repository; the other path uses
                            // whatever data.RepositoryForSelectedComponent already holds.
                            data.RepositoryForSelectedComponent = data.Repository;
                        }
                        else   // Rebase or Broken Link.
                        {
                            componentItemId = data.SelectedComponentForBaseline.ComponentId;
                        }

                        GetBaselinesDTO baselinesDTO = FilesystemClient.DefaultInstance.GetBaselines(data.RepositoryForSelectedComponent, null, componentItemId, new SubProgressMonitor(monitor, 8));

                        // A null result DTO becomes a null array, which WorkerCompleted treats as
                        // an empty list.
                        return baselinesDTO != null ? baselinesDTO.BaselinesInRepository : null;
                    }
                    finally
                    {
                        // Being in finally, the monitor is completed even when GetBaselines
                        // throws.
                        monitor.Worked(1);
                        monitor.Done();
                    }
                },
                new object(),
                 WorkerCompleted
            );
        }

        private void WorkerCompleted(object input, BaselineDTO[] baselines, bool isCancelled, Exception error)
        {
            // On cancel or error, Finish is disabled and the list stays empty.
            if (isCancelled)
            {
                ButtonPanel.EnableFinishButton = false;
                return;
            }

            if (error != null)
            {
                ExceptionHandler.Handle(Controller.Parent, SCMUILibraryResources.ADD_COMPONENT_TITLE, SCMUILibraryResources.FETCHING_BASELINES_ERROR, error);
                ButtonPanel.EnableFinishButton = false;
                return;
            }

            try
            {
                // A null or empty result adds nothing and leaves Finish and Next as they were.
                if (baselines != null && baselines.Length != 0)
                {
                    foreach (var baseline in baselines)
                    {
                        var item = new ListBox_BaselineItem(baseline);
                        data.AllBaselinesForComponent.Add(item);
                    }
                }
            }
            catch (Exception err)
            {
                // A failure while building the items is traced as a warning and swallowed, so any
                // items added before it stay in the list.
                RTCTrace.Msg(TraceLevel.Warning, "AddComponent_Page2_1_1::WorkerCompleted error " + err);
            }
        }

        #region Event Handlers

        private void OnSelectBaseline(object sender, SelectionChangedEventArgs e)
        {
            // Items that are not ListBox_BaselineItem, or no selection at all, store null.
            data.SelectedBaseline = ListBox_Baselines.SelectedItem as ListBox_BaselineItem;
            ChangeButtonEnablement();
        }

        private void OnPreferenceChanged(object sender, RoutedEventArgs e)
        {
            data.IsHierarchicalOperation = checkbox_replaceHierarchy.IsChecked.GetValueOrDefault(false) == true ;
            ChangeButtonEnablement();
        }

        private void ChangeButtonEnablement()
        {
            bool isBaselineSelected = ListBox_Baselines.SelectedItem as ListBox_BaselineItem != null;
            ButtonPanel.EnableFinishButton = isBaselineSelected;
            // Next additionally needs the checkbox checked; when the checkbox is collapsed its
            // state still counts.
            ButtonPanel.EnableNextButton = isBaselineSelected && checkbox_replaceHierarchy.IsChecked.GetValueOrDefault(false) == true;
        }

        /**
         * Do the finish
         */
        public override void Finish()
        {
            // The preference is saved only when replacing, the only case in which the checkbox is
            // shown.
            if (data.ReplaceComponent)
            {
                ScmPreferences.Instance.ReplaceBaselineWithHierarchy = data.IsHierarchicalOperation;
            }
            // Runs with a hidden progress viewer; the controller's RunBeforeOperation receives the
            // data, and RunBeforeOperationCompleted handles the outcome.
            var op = new OperationRunner<SelectionWizardData, bool>(
                new HiddenProgressViewer()
            );

            op.Run(
                ((SelectionWizardController)this.Controller).RunBeforeOperation,
                data,
                 ((SelectionWizardController)this.Controller).RunBeforeOperationCompleted
                );
        }
        #endregion //Event Handlers
    }

    /// <summary>
    /// Holds a repository, a workspace and that workspace's component working copies together; the
    /// setters are private, so the values stay fixed after construction.
    /// </summary>
    internal class WorkspaceWithComponents
    {
        internal ITeamRepository Repository {get; private set;}
        internal Workspace Workspace { get; private set; }
        internal List<com.ibm.team.scm.common.ComponentWorkingCopy> Components { get; private set; }

        internal WorkspaceWithComponents(ITeamRepository repository, Workspace workspace, List<com.ibm.team.scm.common.ComponentWorkingCopy> components)
        {
            this.Repository = repository;
            this.Workspace = workspace;
            this.Components = components;
        }
    }
}
