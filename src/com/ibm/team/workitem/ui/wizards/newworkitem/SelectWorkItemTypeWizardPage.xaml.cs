/*
 * Second page of the new work item wizard. It fetches the work item types of the context's project
 * area through an OperationRunner with a status viewer. ComputeWorkItemTypes does the fetching and
 * reports progress, and UpdateWorkItemTypePage then fills the list and preselects a type. The
 * selected type is stored in the shared context. Back records the current area as the last one
 * used, and both the project-area page and this page's Loaded handler compare against that value.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.wizards.common;
using System.Collections.Generic;
using System.Windows.Navigation;

namespace com.ibm.team.workitem.ui.wizards.newworkitem
{
    public partial class SelectWorkItemTypeWizardPage : OverridePageFunction
    {
        private readonly INewWorkItemWizardContext context;

        public SelectWorkItemTypeWizardPage(INewWorkItemWizardContext context)
        {
            KeepAlive = true;
            InitializeComponent();
            this.context = context;
            ShowWorkItemTypes();
            // Loaded can run again when this kept-alive page is shown after going back and then
            // forward, which is when the type list may be stale.
            this.Loaded += new System.Windows.RoutedEventHandler(SelectWorkItemTypeWizardPage_Loaded);
            workItemTypesListBox.MouseDoubleClick += new MouseButtonEventHandler(WorkItemTypeDoubleClicked);
            workItemTypesListBox.SelectionChanged += new SelectionChangedEventHandler(WorkItemTypeSelectionChanged);
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            // This must run before leaving. The project-area page compares its selection with this
            // value to enable Finish, and Loaded uses it to detect a changed area.
            context.LastProjectAreaUsed = context.ProjectArea;
            if (NavigationService != null && NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            else
            {
                CreateProjectAreaPage();
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            OverrideOnReturn(new ReturnEventArgs<WizardResult>(WizardResult.Canceled));
        }

        private void finishButton_Click(object sender, RoutedEventArgs e)
        {
            OverrideOnReturn(new ReturnEventArgs<WizardResult>(WizardResult.Finished));
        }

        private void wizardPage_Return(object sender, ReturnEventArgs<WizardResult> e)
        {
            OverrideOnReturn(e);
        }

        private void SelectWorkItemTypeWizardPage_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // On the first visit the types were computed in the constructor while the last area is
            // still null, so nothing happens here. After Back from area A, choosing B and Next, A
            // differs from B and the types are fetched again. Choosing A again skips the fetch.
            if ((context.LastProjectAreaUsed != null) && (context.LastProjectAreaUsed != context.ProjectArea))
            {
                ShowWorkItemTypes();
            }
        }

        private void WorkItemTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (workItemTypesListBox.HasItems)
            {
                context.Type = (WorkItemType)workItemTypesListBox.SelectedItem;
            }
        }

        private void WorkItemTypeDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            if (context.Type != null)
            {
                finishButton_Click(sender, e);
            }
        }

        private void ShowWorkItemTypes()
        {
            IProgressViewer statusViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, WorkItemUILibraryResources.NewWorkItemWizard_COMPUTE_TYPE);
            OperationRunner<INewWorkItemWizardContext, List<WorkItemType>> operationRunner = new OperationRunner<INewWorkItemWizardContext, List<WorkItemType>>(statusViewer);
            // The runner calls ComputeWorkItemTypes with the context and a monitor. It then passes
            // the result, a cancel flag and any error to UpdateWorkItemTypePage.
            operationRunner.Run(ComputeWorkItemTypes, context, UpdateWorkItemTypePage);
        }

        private static List<WorkItemType> ComputeWorkItemTypes(INewWorkItemWizardContext newWorkItemcontext, IProgressMonitor monitor)
        {
            // Progress is counted out of 1000 units: 700 for fetching the values and 300 spread
            // over building the types.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.NewWorkItemWizard_COMPUTING_TYPE, 1000);
            try
            {
                IWorkItemClient client = WorkItemClient.DefaultInstance;
                UIItemSetDTO[] res = client.GetAllValues(newWorkItemcontext.ProjectArea, null, new string[] { "workItemType" }, true, monitor);
                monitor.Worked(700);
                ProgressMonitorUtil.CheckCancel(monitor);

                List<WorkItemType> types = new List<WorkItemType>();
                // the single item set returned holds the work item types
                if (res != null && res.Length == 1)
                {
                    UIItemDTO[] typeArray = res[0].UiItems;
                    if (typeArray != null && typeArray.Length > 0)
                    {
                        // the remaining 300 units are spread over the types
                        int pinch = 300 / typeArray.Length; // to show something happening
                        for (int i = 0; i < typeArray.Length; ++i)
                        {
                            Uri imageUri = ImageLocationFetcher.GetImageLocation(typeArray[i].IconUrl, newWorkItemcontext.ProjectArea.Parent, monitor);
                            WorkItemType type = new WorkItemType(typeArray[i].Id, typeArray[i].Label, imageUri, newWorkItemcontext.ProjectArea);
                            types.Add(type);
                            monitor.Worked(pinch);
                            ProgressMonitorUtil.CheckCancel(monitor);
                        }
                    }
                }
                return types;
            }
            finally
            {
                // Done is called in the finally block, so the monitor is closed even when the
                // fetch fails or is cancelled.
                monitor.Done();
            }
        }

        private void UpdateWorkItemTypePage(INewWorkItemWizardContext newWorkItemContext, List<WorkItemType> returnVal, bool isCanceled, Exception error)
        {
            // A cancelled or failed run leaves the list and the Finish button as they were.
            if (isCanceled)
            {
                return;
            }
            if (error != null)
            {
                return;
            }
            try
            {
                if (returnVal != null && returnVal.Count > 0)
                {
                    ObservableCollection<WorkItemType> oc = new ObservableCollection<WorkItemType>(returnVal);
                    // This is computed before the list is bound, and besides returning the index
                    // it stores the chosen type in the context.
                    int index = SetWorkItemTypeAndGetIndex(returnVal);
                    workItemTypesListBox.DataContext = oc;
                    // select the type, then enable the finish button
                    workItemTypesListBox.SelectedIndex = index;
                    finishButton.IsEnabled = true;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "SelectWorkItemTypeWizardPage::UpdateWorkItemTypePage: error " + e);
            }
        }

        /// <summary>
        /// Picks the type to preselect. It takes the context's type if the list holds an equal one,
        /// else the one whose identifier is defect, else the first. For task, defect and story with
        /// no type in the context, it stores defect and returns 1. An empty or null list returns -1
        /// and leaves the context unchanged.
        /// </summary>
        private int SetWorkItemTypeAndGetIndex(List<WorkItemType> types)
        {
            if (types != null && types.Count > 0)
            {
                if (context.Type != null)
                {
                    foreach (WorkItemType type in types)
                    {
                        if (type.Equals(context.Type))
                        {
                            // The list's own instance replaces the equal one in the context, so
                            // the context holds the same object the list box will select.
                            context.Type = type;
                            return types.IndexOf(type);
                        }
                    }
                }
                foreach (WorkItemType type in types)
                {
                    if (type.Identifier.Equals("defect"))
                    {
                        context.Type = type;
                        return types.IndexOf(type);
                    }
                }
                context.Type = types[0];
                return 0;
            }
            return -1;
        }

        private void CreateProjectAreaPage()
        {
            // With no back history, a fresh project-area page is built on the same context, and
            // its result is relayed like any other page's.
            SelectProjectAreaWizardPage newProjectAreaPage = new SelectProjectAreaWizardPage(context);
            newProjectAreaPage.OverrideReturn += new ReturnEventHandler<WizardResult>(wizardPage_Return);
            if (NavigationService != null)
            {
                NavigationService.Navigate(newProjectAreaPage);
            }
        }
    }
}
