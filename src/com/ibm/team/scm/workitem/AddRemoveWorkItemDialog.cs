/*
 * Shows a modal list of work items, either just for viewing or for picking items to remove, and
 * lets the user open the selected items in the web client. Callers pass WorkItemInfo values to
 * ShowWorkItems or GetRemovedWorkItems. These are converted to WorkItemUIInfo for binding and
 * shown in the list box. After the dialog closes, the removed selection is converted back to
 * WorkItemInfo, carrying the dialog's repository URL. Opening fetches each selected work item from
 * the repository in a blocking operation and then passes each item's location URI to the web UI
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.util;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.process.ui;
using com.ibm.team.workitem.client.internalimpl;

namespace com.ibm.team.scm.workitem
{
    /// <summary>
    /// Interaction logic for AddRemoveWorkItemDialog.xaml
    /// </summary>
    public partial class AddRemoveWorkItemDialog : RTCWindow
    {
        /// <summary>
        /// Set once at construction. It is used to look up the repository when opening items, and
        /// it is stamped onto every WorkItemInfo that GetRemovedWorkItems returns.
        /// </summary>
        private readonly string _repositoryUrl;
        /// <summary>
        /// Initialize replaces this collection rather than clearing it, so the list box is rebound
        /// to a fresh collection on each call.
        /// </summary>
        private ObservableCollection<WorkItemUIInfo> _initialWorkItems = new ObservableCollection<WorkItemUIInfo>();
        /// <summary>
        /// Only the remove button adds to this list and only cancel clears it. Initialize leaves it
        /// untouched.
        /// </summary>
        private readonly List<WorkItemUIInfo> _removedWorkItems = new List<WorkItemUIInfo>();

        /// <summary>
        /// The remove flag chooses between remove mode and view mode. The Open button stays
        /// disabled until OnWorkItemsSelected sees a selection. The window is parented to the Win32
        /// window behind parent.
        /// </summary>
        public AddRemoveWorkItemDialog(DependencyObject parent, string repositoryUri, string commandDescription, bool remove)
        {
            InitializeComponent();
            OpenButton.IsEnabled = false;
            if (remove)
            {
                EnableRemove();
            }
            else
            {
                DisableRemove();
            }
            TopPanel_Panel.PanelName = ScmWorkItemLibraryResources.AssociatedWorkItems;
            TopPanel_Panel.PanelSummary = commandDescription;
            _repositoryUrl = repositoryUri;
            WPFUtil.ParentToWin32Window(parent, this);
        }

        /// <summary>
        /// Copies the array into a new observable collection and binds the list to it. The callers
        /// in this class pass the result of GetWorkItemUIInfo, which is never null and is empty for
        /// no items.
        /// </summary>
        public void Initialize(WorkItemUIInfo[] workItems)
        {
            _initialWorkItems = new ObservableCollection<WorkItemUIInfo>();
            foreach (WorkItemUIInfo info in workItems)
            {
                _initialWorkItems.Add(info);
            }
            WorkItemsListBox.ItemsSource = _initialWorkItems;
        }

        /// <summary>
        /// Records every selected entry as removed and then closes. Pressing this with nothing
        /// selected still closes the dialog and leaves an empty result.
        /// </summary>
        private void RemoveWorkItemsButtonClick(object sender, RoutedEventArgs e)
        {
            System.Collections.IList list = WorkItemsListBox.SelectedItems;
            WorkItemUIInfo item;
            foreach (object o in list)
            {
                try
                {
                    item = o as WorkItemUIInfo;
                    _removedWorkItems.Add(item);
                }
                catch (Exception)
                {
                    RTCTrace.Msg(TraceLevel.Error, "AddRemoveWorkItemDialog : Error occured in converting selection to WorkItemInfo");
                }
            }
            Close();

        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            // Clearing here makes GetRemovedWorkItems return an empty array when the user cancels.
            _removedWorkItems.Clear();
            Close();
        }

        private void OpenWorkItemButtonClick(object sender, RoutedEventArgs e)
        {
            // Ids are read from the current selection before the operation starts. Entries that
            // are not WorkItemUIInfo are skipped.
            List<string> workItemItemIdsToOpen = new List<string>();
            System.Collections.IList selection = WorkItemsListBox.SelectedItems;
            foreach (object obj in selection)
            {
                if (obj is WorkItemUIInfo)
                {
                    WorkItemUIInfo info = obj as WorkItemUIInfo;
                    workItemItemIdsToOpen.Add(info.WorkItemItemId);
                }
            }

            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.OpenWorkItems);
            OperationRunner<ITeamRepository, List<string>> runner = new OperationRunner<ITeamRepository, List<string>>(dialog) { IsBlocking = true };
            // The repository is looked up by the dialog's URL and passed in as the input to the
            // work delegate below.
            ITeamRepository iTeamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_repositoryUrl);
            runner.Run(delegate(ITeamRepository repository, IProgressMonitor monitor)
                {
                    // Work step: fetches each selected work item and collects its location URI.
                    // The finally block marks the monitor done even if a fetch throws.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.OpeningWorkItems, 100);
                    try
                    {
                        List<string> workItemUrlsToOpen = new List<string>();
                        if (workItemItemIdsToOpen.Count > 0)
                        {
                            IProgressMonitor subMonitor = new SubProgressMonitor(monitor, 50);
                            subMonitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.OpenWorkItems, selection.Count);
                            foreach (string id in workItemItemIdsToOpen)
                            {
                                // Each fetch gets a one-unit sub-monitor, so progress advances
                                // once per item.
                                WorkItemDTO wiDto = WorkItemClient.DefaultInstance.GetWorkItem(id, repository, false, false, false, false, new SubProgressMonitor(subMonitor, 1));
                                workItemUrlsToOpen.Add(wiDto.LocationUri);
                            }
                        }
                        return workItemUrlsToOpen;
                    }
                    finally
                    {
                        monitor.Worked(10);
                        monitor.Done();
                    }
                },
                iTeamRepository,
                delegate(ITeamRepository repository, List<string> workItemUrlsToOpen, bool isCanceled, Exception exp)
                {
                    // Completion step: opens each collected URL in the web client. A failure while
                    // opening is written to the trace as a warning and not shown to the user.
                    try
                    {
                        if (workItemUrlsToOpen.Count != 0)
                        {
                            foreach (string uriToOpen in workItemUrlsToOpen)
                            {
                                WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(uriToOpen);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Failed to open work items " + exp);
                    }
                });
            // The dialog closes straight after the open operation is started.
            Close();
        }

        /// <summary>
        /// View entry point: shows the given items modally and returns once the dialog closes, with
        /// no result.
        /// </summary>
        public void ShowWorkItems(WorkItemInfo[] workItems)
        {
            WorkItemUIInfo[] targetWorkItems = GetWorkItemUIInfo(workItems);
            Initialize(targetWorkItems);
            WPFUtil.ShowModalDialogOverridableByChildren(this);
        }

        /// <summary>
        /// Shows the items modally and, after close, returns those chosen for removal. For example,
        /// selecting two of five items and pressing remove returns those two, each with this
        /// dialog's repository URL; cancelling returns an empty array.
        /// </summary>
        public WorkItemInfo[] GetRemovedWorkItems(WorkItemInfo[] workItems)
        {
            WorkItemUIInfo[] targetWorkItems = GetWorkItemUIInfo(workItems);
            Initialize(targetWorkItems);
            WPFUtil.ShowModalDialogOverridableByChildren(this);
            return GetWorkItemInfo(_removedWorkItems.ToArray());
        }

        /// <summary>
        /// Remove mode shows the selection instruction and relabels the OK button.
        /// </summary>
        private void EnableRemove()
        {
            SelectOrRemoveTextBox.Visibility = Visibility.Visible;
            SelectOrRemoveTextBox.Text = ScmWorkItemLibraryResources.SelectWorkitems;
            OkButton.Content = CommonMessages.OK_BUTTON_NAME;
        }

        /// <summary>
        /// View mode sets the viewing title and hides both the remove button and the instruction
        /// text.
        /// </summary>
        private void DisableRemove()
        {
            Title = ScmWorkItemLibraryResources.AssociatedWorkItems_Dialog_Title;
            RemoveButton.Visibility = Visibility.Collapsed;
            SelectOrRemoveTextBox.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A null input gives an empty array. Otherwise each WorkItemInfo id and label maps one to
        /// one onto a new WorkItemUIInfo.
        /// </summary>
        private WorkItemUIInfo[] GetWorkItemUIInfo(WorkItemInfo[] workItemInfos)
        {
            List<WorkItemUIInfo> workItemUIInfosList = new List<WorkItemUIInfo>();
            if (workItemInfos == null)
            {
                return workItemUIInfosList.ToArray();
            }
            foreach (WorkItemInfo workItemInfo in workItemInfos)
            {
                WorkItemUIInfo workItemUIInfo = new WorkItemUIInfo();
                workItemUIInfo.WorkItemItemId = workItemInfo.WorkItemId;
                workItemUIInfo.Label = workItemInfo.Label;
                workItemUIInfosList.Add(workItemUIInfo);
            }
            return workItemUIInfosList.ToArray();
        }

        /// <summary>
        /// Reverse of GetWorkItemUIInfo. It adds _repositoryUrl, because WorkItemUIInfo carries no
        /// repository.
        /// </summary>
        private WorkItemInfo[] GetWorkItemInfo(WorkItemUIInfo[] workItemUIInfos)
        {
            List<WorkItemInfo> workItemInfolist = new List<WorkItemInfo>();
            if (workItemUIInfos == null)
                return workItemInfolist.ToArray();
            foreach (WorkItemUIInfo workItemUIInfo in workItemUIInfos)
            {
                WorkItemInfo workItemInfo = new WorkItemInfo(workItemUIInfo.WorkItemItemId, workItemUIInfo.Label, _repositoryUrl);
                workItemInfolist.Add(workItemInfo);
            }
            return workItemInfolist.ToArray();
        }

        /// <summary>
        /// Open is enabled exactly when at least one item is selected.
        /// </summary>
        private void OnWorkItemsSelected(object sender, SelectionChangedEventArgs e)
        {
            System.Collections.IList selectedWorkItems = WorkItemsListBox.SelectedItems;
            if (selectedWorkItems.Count > 0)
            {
                OpenButton.IsEnabled = true;
            }
            else
            {
                OpenButton.IsEnabled = false;
            }
        }
    }

    /// <summary>
    /// Row shape bound to the list box: the label that is displayed, and the work item id used to
    /// fetch the item for opening.
    /// </summary>
    public class WorkItemUIInfo
    {
        public String Label
        {
            get;
            set;
        }
        public string WorkItemItemId
        {
            get;
            set;
        }
    }
}
