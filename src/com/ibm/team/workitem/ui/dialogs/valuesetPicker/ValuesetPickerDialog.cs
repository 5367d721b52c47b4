/*
 * Lets the user type a filter and fetch matching values for one work item attribute. It shows the
 * results in a list and keeps the label of the chosen entry for the caller. Button_Click passes
 * the trimmed filter to FetchandUpdateValues. That method runs GetAttributeUpdatedValues through
 * an OperationRunner with a status viewer and hands its ValueSetDTO to SetUpdatedValues. The
 * callback rebuilds FilteredValueList, which is bound to FilteredList, and raises an operation
 * advise when the returned status carries a positive severity and a message. Callers read the
 * result through GetSelectedLabel after the dialog closes.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.valueset.rest.dto;
using com.ibm.team.foundation.core.events;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.workitem.ui.dialogs.valuesetPicker
{
    /// <summary>
    /// Interaction logic for ValuesetPickerDialog.xaml
    /// </summary>
    public partial class ValuesetPickerDialog : com.ibm.team.foundation.ui.dialogs.RTCDialog
    {
        /// <summary>
        /// Holds only the values from the latest completed fetch, because it is cleared before each
        /// refill.
        /// </summary>
        private readonly ObservableCollection<UIItemDTO> FilteredValueList;
        /// <summary>
        /// Starts empty, so GetSelectedLabel returns an empty string until an item is selected; it
        /// is not reset when a new fetch clears the list.
        /// </summary>
        private string selectedLabel = string.Empty;
        private string attributeId;
        private string typeId;
        private string itemId;
        private string title;
        private ProjectAreaWorkingCopy projectArea;

        public ValuesetPickerDialog(DependencyObject parent, string title, string attributeId, ProjectAreaWorkingCopy projectArea, string typeId, string itemId)
        {
            InitializeComponent();
            com.ibm.team.foundation.ui.wpf.WPFUtil.ParentToWin32Window(parent, this);
            this.attributeId = attributeId;
            this.typeId = typeId;
            this.itemId = itemId;
            this.projectArea = projectArea;
            this.title = title;
            FilteredValueList = new ObservableCollection<UIItemDTO>();
            InitializeDialogControls(title);
            // The binding uses the collection created above, so later Clear and Add calls update
            // the list in place without rebinding.
            FilteredList.DataContext = FilteredValueList;
        }

        public string GetSelectedLabel()
        {
            return selectedLabel;
        }

        private void InitializeDialogControls(string dialogTitle)
        {
            Title = dialogTitle;
            InitializeTopPanel(dialogTitle);
            InitializeButtonPanel();
        }

        private void InitializeTopPanel(string dialogTitle)
        {
            TopStackPanel.PanelName = string.Format(WorkItemUILibraryResources.Valueset_Title, dialogTitle);
            TopStackPanel.PanelSummary = string.Empty;
        }

        private void InitializeButtonPanel()
        {
            ButtonPanel.SetActionHandler(this);
            // Stays disabled until a fetch completes without cancel or error, when
            // SetUpdatedValues enables it.
            ButtonPanel.EnableActionButton = false;
            ButtonPanel.EnableCancelButton = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // An empty box does nothing, but whitespace-only text passes this check and is sent as
            // an empty filter after Trim, e.g. "  " becomes "".
            if (!string.IsNullOrEmpty(FilteringInput.Text))
            {
                FetchandUpdateValues(FilteringInput.Text.Trim());
            }
        }

        /// <summary>
        /// Stores the item's displayed Label, which is what GetSelectedLabel returns.
        /// </summary>
        private void FilteredList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as-cast yields null when nothing is selected, in which case the previous label
            // is kept.
            UIItemDTO dto = FilteredList.SelectedItem as UIItemDTO;
            if (dto != null)
            {
                selectedLabel = dto.Label;
            }
        }

        private void FetchandUpdateValues(string filter)
        {
            IProgressViewer pv = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES);
            OperationRunner<string, ValueSetDTO> runner = new OperationRunner<string, ValueSetDTO>(pv);
            // The filter is the argument for GetAttributeUpdatedValues, and SetUpdatedValues
            // receives it together with the result, the cancel flag and any error.
            runner.Run(GetAttributeUpdatedValues, filter, SetUpdatedValues);
        }

        private void SetUpdatedValues(string argument, ValueSetDTO result, bool iscanceled, Exception error)
        {
            // On cancel or error the list, selection and action button keep their previous state;
            // errors are only traced.
            if (iscanceled)
                return;
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Error, error.Message);
                return;
            }
            try
            {
                // Detached while the list is rebuilt so clearing and adding items cannot overwrite
                // selectedLabel, then attached again once the values are in.
                FilteredList.SelectionChanged -= FilteredList_SelectionChanged;
                FilteredValueList.Clear();
                if (result == null) return;
                if (result.Status != null)
                {
                    // A reported problem does not stop loading: the values below are still added
                    // after the advise is raised.
                    if (result.Status.Severity > 0 && !string.IsNullOrEmpty(result.Status.Message))
                    {
                        GenericOperation operation = new GenericOperation(string.Empty, com.ibm.team.foundation.core.data.Severity.ERROR, title);
                        SubOperationData suboperation = new SubOperationData(string.Empty)
                        {
                            Problem = result.Status.Message,
                            Message = string.Empty
                        };
                        // Each detail goes on its own line of Reason, e.g. details "a" and "b"
                        // give "a", newline, "b", newline.
                        if (result.Status.Details != null && result.Status.Details.Length > 0)
                        {
                            StringBuilder sb = new StringBuilder();
                            foreach (string detail in result.Status.Details)
                            {
                                sb.AppendLine(detail);
                            }
                            suboperation.Reason = sb.ToString();
                        }
                        operation.AddAdvise(suboperation);
                        CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(new OperationData[] { operation });
                    }

                }
                if (result.ValueSet != null)
                {
                    foreach (UIItemDTO value in result.ValueSet)
                    {
                        FilteredValueList.Add(value);
                    }
                }
                FilteredList.SelectionChanged += FilteredList_SelectionChanged;
                ButtonPanel.EnableActionButton = true;
            }
            catch (Exception e)
            {
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Warning, "ValuesetPickerDialog::SetUpdatedValues: errors " + e);
            }
        }

        private ValueSetDTO GetAttributeUpdatedValues(string argument, IProgressMonitor monitor)
        {
            // Begins five units of work; the finally block calls Done even when getValueSet
            // throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES, 5);

            try
            {
                IWorkItemClient client = WorkItemClient.DefaultInstance;

                // A null or empty itemId is sent as null, so the values are fetched without a
                // specific work item as context.
                if (string.IsNullOrEmpty(itemId))//we don't have a context
                {
                    return client.getValueSet(attributeId, null, typeId, projectArea, argument, monitor);
                }
                else
                {
                    return client.getValueSet(attributeId, itemId, typeId, projectArea, argument, monitor);
                }
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }
    }
}
