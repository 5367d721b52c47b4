/*
 * Shows every value of an enumeration attribute as a row made of a check box, an icon and a label,
 * and tracks which value ids are selected. SetWidgetDataContext or SetWidgetCurrentValue loads the
 * attribute's current list into initialValues, which sets the initial check states, and into
 * selectedValues, which holds the ids to save. SetWidgetCurrentValue then fetches all enumeration
 * values through an OperationRunner. FetchEnumValuesAndDisplayRun builds a CheckBoxUIItem with a
 * resolved icon location for each value, and the completion callback rebuilds the grid from that
 * list. Check box clicks and SetWidgetModifiedValue edit selectedValues and mark the tab dirty,
 * and UpdateSaveDataInEditorTab writes the ids as a JSON array only while IsModified is set.
 */
namespace com.ibm.team.workitem.ui.editors.widgets
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.client;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.repository.common;
    using com.ibm.team.workitem.client.internalimpl;
    using com.ibm.team.workitem.query.rest.dto;
    using com.ibm.team.workitem.rest.dto;
    using com.ibm.team.workitem.ui.editors.presentation;
    using com.ibm.team.workitem.ui.editors.tabcontrols;
    using com.ibm.team.workitem.ui.resources;
    using ListDTO = com.ibm.team.workitem.rest.dto.ListDTO;

    /// <summary>
    /// Interaction logic for EditorEnumerationListWidget.xaml
    /// </summary>
    public partial class EditorEnumerationListWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Items of the last value loaded through a set call; the grid checks a box when its id
        /// appears here, and clicks never change this list.
        /// </summary>
        private List<UIItemDTO> initialValues;
        /// <summary>
        /// Ids written out on save; clicks add or remove ids here, and SetWidgetModifiedValue only
        /// adds ids not already present.
        /// </summary>
        private List<string> selectedValues;

        /// <summary>
        /// Per-row data built by the fetch, stored in each check box's Tag so the click handler can
        /// recover the id.
        /// </summary>
        private class CheckBoxUIItem
        {
            public string Id;
            public string Label;
            public Uri Icon;
        }

        #region Constructor
        public EditorEnumerationListWidget()
        {
            this.InitializeComponent();
            this.initialValues = new List<UIItemDTO>();
            this.selectedValues = new List<string>();
        }
        #endregion

        #region IWorkItemEditorWidget Members
        public IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }

        public string AttributeIdentifier
        {
            get;
            set;
        }

        public string WidgetIdentifier { get; set; }

        public bool IsModified
        {
            get;
            set;
        }

        public bool IsValueSet
        {
            get;
            set;
        }

        public TextBlock LabelContainer
        {
            get;
            set;
        }

        public DetailsAttribute ControlAttribute
        {
            get;
            set;
        }

        public TextBlock MessageBoard { get; set; }

        public bool HasValidValue
        {
            get
            {
                // True only after the completion callback has added at least one row; an empty,
                // canceled or failed fetch leaves it false.
                return (this.Grid_EnumerationList != null && this.Grid_EnumerationList.Children.Count > 0);
            }
        }

        public virtual bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        public bool HasIconDisplay()
        {
            return false;
        }

        public virtual void SetWidgetDataContext(object context)
        {
            // Both lists are reset before the null and type checks, so a null or non-ListDTO
            // context leaves the widget with no values.
            this.initialValues.Clear();
            this.selectedValues.Clear();

            if (context == null)
            {
                return;
            }

            if (context is ListDTO)
            {
                ListDTO list = context as ListDTO;
                if (list == null)
                {
                    return;
                }

                if (list.Items != null && list.Items.Length > 0)
                {
                    // OfType skips any entry that is not a UIItemDTO.
                    foreach (UIItemDTO item in list.Items.OfType<UIItemDTO>())
                    {
                        this.initialValues.Add(item);
                        this.selectedValues.Add(item.Id);
                    }
                }
            }
        }

        public virtual void SetWidgetCurrentValue(object context)
        {
            if (context == null)
            {
                return;
            }

            if (context is ListDTO)
            {
                ListDTO list = context as ListDTO;
                if (list == null)
                {
                    return;
                }

                // A null or empty item list keeps the previous lists rather than clearing them,
                // and the fetch below still runs.
                if (list.Items != null && list.Items.Length > 0)
                {
                    this.initialValues.Clear();
                    this.selectedValues.Clear();
                    foreach (UIItemDTO item in list.Items.OfType<UIItemDTO>())
                    {
                        this.initialValues.Add(item);
                        this.selectedValues.Add(item.Id);
                    }
                }
            }

            // Every current-value set refetches the enumeration and rebuilds the grid from
            // initialValues; the flags are set right after the fetch is started.
            this.FetchEnumValuesAndDisplayOperation();
            this.IsModified = false;
            this.IsValueSet = true;
        }

        public void SetWidgetModifiedValue(object context)
        {
            if (context == null)
            {
                return;
            }

            if (context is ListDTO)
            {
                ListDTO list = context as ListDTO;
                // Ids are merged into the selection, never removed, so the modified value adds to
                // what is already selected; initialValues is untouched, so the check boxes keep
                // their states.
                if (list.Items != null && list.Items.Length > 0)
                {
                    foreach (UIItemDTO item in list.Items.OfType<UIItemDTO>())
                    {
                        if (!this.selectedValues.Contains(item.Id))
                        {
                            this.selectedValues.Add(item.Id);
                        }
                    }
                }

                this.IsModified = true;
                // Requires EditorTab to be assigned, as does every other path that marks the page
                // dirty.
                this.EditorTab.SetPageDirty(new EventArgs());
            }

            this.IsValueSet = true;
        }

        public virtual void UpdateSaveDataInEditorTab()
        {
            if (this.IsModified)
            {
                // Serialises selectedValues in list order as an array of id strings, so selecting
                // "a" and then "b" saves the ids in that order.
                var jsonArg = new com.ibm.team.foundation.json.JSONArray();
                foreach (string value in this.selectedValues)
                {
                    jsonArg.Add(value);
                }

                this.EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, jsonArg.ToString());
                // Cleared so that a later call sends nothing until another change sets the flag
                // again.
                this.IsModified = false;
            }
        }

        public void CleanUp()
        {
           
        }
        #endregion

        #region Helpers
        private void FetchEnumValuesAndDisplayOperation()
        {
            // The status viewer is bound to the current thread's dispatcher and shows the fetching
            // text while the operation runs.
            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(
                System.Windows.Threading.Dispatcher.CurrentDispatcher,
                WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTES);

            OperationRunner<ITeamRepository, List<CheckBoxUIItem>> operationRunner =
                new OperationRunner<ITeamRepository, List<CheckBoxUIItem>>(progressViewer);

            // The editor data's repository is the argument passed to both the run and the
            // completion callbacks.
            operationRunner.Run(
                this.FetchEnumValuesAndDisplayRun,
                this.EditorTab.GetEditorData().Repository,
                this.FetchEnumValuesAndDisplayRunCompleted);
        }

        private List<CheckBoxUIItem> FetchEnumValuesAndDisplayRun(ITeamRepository argument, IProgressMonitor monitor)
        {
            // The progress budget of 100 is split into 40 for the value fetch, 1 per icon lookup,
            // and 50 reported at the end.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.LightweightWorkItemEditor_STATUS_LOADING, 100);
            List<CheckBoxUIItem> returnItemList = new List<CheckBoxUIItem>();
            try
            {               
                UIItemDTO[] values = WorkItemClient.DefaultInstance.GetEnumerationValues(
                    this.ControlAttribute.Type,
                    this.EditorTab.GetEditorData().ProjectArea,
                    new SubProgressMonitor(monitor, 40));

                // Each value becomes one row item in the order returned, with one icon lookup per
                // value.
                foreach (UIItemDTO item in values)
                {
                    Uri uri = ImageLocationFetcher.GetImageLocation(item.IconUrl, argument, new SubProgressMonitor(monitor, 1));
                    returnItemList.Add(new CheckBoxUIItem() { Icon = uri, Id = item.Id, Label = item.Label });
                }

                monitor.Worked(50);
            }
            finally
            {
                // In finally so the monitor is closed even when the fetch or an icon lookup
                // throws.
                monitor.Done();
            }

            return returnItemList;
        }

        private void FetchEnumValuesAndDisplayRunCompleted(ITeamRepository argument, List<CheckBoxUIItem> result, bool iscanceled, Exception exception)
        {
            // A canceled run leaves the grid as it was.
            if (iscanceled)
            {
                return;
            }

            if (exception != null)
            {
                // Shows the inner exception's message when there is one, otherwise a formatted
                // message naming the attribute's label; the grid is not changed.
                ExceptionHandler.Handle(
                    WorkItemUILibraryResources.ERROR_TITLE,
                    exception.InnerException != null
                        ? exception.InnerException.Message
                        : String.Format(
                            WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT,
                            WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES,
                            this.ControlAttribute.Label),
                    exception);

                RTCTrace.Msg(TraceLevel.Warning, WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES);
                RTCTrace.Msg(TraceLevel.Warning, exception.Message);
                return;
            }

            try
            {
                // Old rows are removed first so repeated fetches do not stack rows; an empty
                // result leaves an empty grid and HasValidValue false.
                this.Grid_EnumerationList.Children.Clear();
                this.Grid_EnumerationList.RowDefinitions.Clear();

                if (result == null || result.Count == 0)
                {
                    return;
                }

                int rowCount = 0; // Current row count of Grid_EnumerationList

                foreach (CheckBoxUIItem dto in result)
                {
                    // Check state comes from initialValues, not selectedValues, so ids merged in
                    // by SetWidgetModifiedValue are not shown as checked.
                    CheckBox chkBox = new CheckBox
                    {
                        Tag = dto,
                        IsChecked = this.initialValues.Exists(matchItem => matchItem.Id == dto.Id),
                        Margin = new System.Windows.Thickness(5)
                    };

                    chkBox.Click += new System.Windows.RoutedEventHandler(chkBox_Click);

                    // Each value gets one auto-height row, with the check box, icon and label in
                    // columns 0, 1 and 2; the third value, for example, fills row 2.
                    this.Grid_EnumerationList.RowDefinitions.Add(new System.Windows.Controls.RowDefinition
                    {
                        Height = System.Windows.GridLength.Auto
                    });

                    Grid.SetRow(chkBox, rowCount);
                    Grid.SetColumn(chkBox, 0);

                    var image = new Image
                    {
                        Source = new BitmapImage(dto.Icon),
                        Margin = new System.Windows.Thickness(5, 0, 5, 0)
                    };

                    Grid.SetRow(image, rowCount);
                    Grid.SetColumn(image, 1);

                    var textblock = new TextBlock
                    {
                        Text = dto.Label,
                        Margin = new System.Windows.Thickness(5)
                    };

                    Grid.SetRow(textblock, rowCount);
                    Grid.SetColumn(textblock, 2);

                    Grid_EnumerationList.Children.Add(chkBox);
                    Grid_EnumerationList.Children.Add(image);
                    Grid_EnumerationList.Children.Add(textblock);

                    rowCount++;
                }
            }
            catch (Exception exception1)
            {
                // Any exception while building rows is only traced, and the rows already added
                // stay in the grid.
                RTCTrace.Msg(TraceLevel.Error, "EditorEnumerationListWidget::FetchEnumValuesAndDisplayRunCompleted: error " + exception1);
            }
        }

        private void chkBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckBox chkBox = sender as CheckBox;
            if (chkBox == null)
            {
                return;
            }

            var dto = chkBox.Tag as CheckBoxUIItem;
            if (dto == null)
            {
                return;
            }

            // IsChecked is nullable; only true adds the id, while false or an indeterminate state
            // removes it.
            if (chkBox.IsChecked == true && chkBox.IsChecked != null)
            {
                if (!this.selectedValues.Contains(dto.Id))
                {
                    this.selectedValues.Add(dto.Id);
                }
            }
            else
            {
                if (this.selectedValues.Contains(dto.Id))
                {
                    this.selectedValues.Remove(dto.Id);
                }
            }

            // Every click marks the widget modified and the page dirty, even when the selection
            // ends up as it was.
            this.IsModified = true;
            this.EditorTab.SetPageDirty(e);
        }
        #endregion
    }
}
