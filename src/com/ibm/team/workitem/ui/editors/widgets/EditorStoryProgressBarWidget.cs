/*
 * Shows a work item's progress as a gradient-filled bar with two captions and a tooltip. When the
 * editor has an item id, SetWidgetCurrentValue starts a fetch of the item's progressTracking OSLC
 * resource through an operation runner; otherwise it shows zeros at once. The background operation
 * decodes the response as UTF-8 JSON, and ParseResponse turns its millisecond and item counts into
 * whole hours, totals and percentages. The completion callback then turns hours done over total
 * hours into a percentage for the bar fill and writes the captions and tooltip. Nothing is ever
 * saved, and the modified-value and cleanup hooks are empty.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.process.client;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.process.common;
using com.ibm.team.foundation.json;
using System.IO;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.service.@internal;
using System.Diagnostics;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.RTC.NET.diagnostic;
namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorStoryProgressBarWidget.xaml
    /// </summary>
    public partial class EditorStoryProgressBarWidget : UserControl, IWorkItemEditorWidget
    {
		public EditorStoryProgressBarWidget()
        {
            this.InitializeComponent();
        }
        
        public IWorkItemEditorTab EditorTab { get; set; }

        public string AttributeIdentifier { get; set; }

        public string WidgetIdentifier { get; set; }

        public bool IsModified { get; set; }

        public bool IsValueSet { get; set; }

        public TextBlock LabelContainer
        {
            get;
            set;
        }

        public DetailsAttribute ControlAttribute { get; set; }

        public TextBlock MessageBoard { get; set; }

        public bool HasValidValue
        {
            get
            {
                // The captions are written only by FillToolTipTexts, so before its first run the
                // result depends on the captions' initial text.
                return !string.IsNullOrWhiteSpace(this.EstimatedTextBlock.Text) || !string.IsNullOrWhiteSpace(this.ProgressTextBlock.Text);
            }
        }

        public bool IsLabelOrientationHorizontal()
        {
            // Unlike the other editor widgets, this one asks for its label beside it rather than
            // above it.
            return true;
        }

        public bool HasIconDisplay()
        {
            return false;
        }

        public virtual void SetWidgetDataContext(object context)
        {
            // The loading tooltip stays until FillToolTipTexts replaces it with a grid, and it
            // remains if the fetch is canceled.
            ProgressBarWidget.ToolTip = com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.LighweightWorkItemCreator_LOADING;
        }

        public virtual void SetWidgetCurrentValue(object context)
        {
            // An empty ItemId means there is no stored item to query, so zeros are shown without a
            // fetch.
            if(!string.IsNullOrEmpty(EditorTab.GetEditorData().ItemId))
            {
                FetchWorkItemProgressBarInformation(EditorTab.GetEditorData().ProjectArea, EditorTab.GetEditorData().ItemId);
            }
            else
            {
                FillToolTipTexts(null);
                ColorProgressBar(0);
            }
            // This flag is set in both branches, before the fetch has returned any data.
            IsValueSet = true;
        }

        public void SetWidgetModifiedValue(object context)
        {
            
        }

        public virtual void UpdateSaveDataInEditorTab()
        {
            
           
        }

        public void CleanUp()
        {
           
        }
        #region Private Helper Functions

        /// <summary>
        /// Bundles the project area and item id because the runner passes a single argument to the
        /// operation.
        /// </summary>
        private class ParamForFetchProgress
        {
            public ProjectAreaWorkingCopy projectArea;
            public string itemId;
        }

        /// <summary>
        /// ParseResponse fills the hour, item and percentage fields, and ItemId and EstimatedCount
        /// are left at their defaults.
        /// </summary>
        public class WorkItemProgressData
        {
            public string ItemId { get; set; }
            
            public long WorkHoursDone { get; set; }

            public long TotalWorkHours { get; set; }

            public int EstimatedCount { get; set; }

            public int ItemsCompleted { get; set; }

            public int TotalItems { get; set; }

            public int ItemsCompletedPercentage { get; set; }

            public int EstimatedPercentage { get; set; }
        }

        private void FetchWorkItemProgressBarInformation(ProjectAreaWorkingCopy projectArea, string ItemId)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "EditorStoryProgressBarWidget: Entering FetchWorkItemProgressBarInformation");
            com.ibm.team.foundation.core.operationrunner.IProgressViewer viewer = com.ibm.team.foundation.ui.client.ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS);
            // The runner is created with IsBlocking set to false and reports through a status
            // viewer obtained for the current dispatcher.
            com.ibm.team.foundation.core.operationrunner.OperationRunner<ParamForFetchProgress, WorkItemProgressData> runner = new com.ibm.team.foundation.core.operationrunner.OperationRunner<ParamForFetchProgress, WorkItemProgressData>(viewer) { IsBlocking = false };

            com.ibm.team.foundation.core.operationrunner.OperationRunner<ParamForFetchProgress, WorkItemProgressData>.RunWithProgress operation = new com.ibm.team.foundation.core.operationrunner.OperationRunner<ParamForFetchProgress, WorkItemProgressData>.RunWithProgress(FetchWorkItemProgressBarOperation);
            ParamForFetchProgress par = new ParamForFetchProgress();
            par.projectArea = projectArea;
            par.itemId = ItemId;

            // Run takes the operation, its argument and the callback that receives the result, the
            // cancel flag and any exception.
            runner.Run(operation, par, FetchWorkItemProgressBarCompleted);
            RTCTrace.Msg(TraceLevel.Verbose, "EditorStoryProgressBarWidget: Exiting FetchWorkItemProgressBarInformation");
        }

        private WorkItemProgressData FetchWorkItemProgressBarOperation(ParamForFetchProgress par, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            try
            {
                // The monitor is replaced by the one BeginWork returns, with 40 units of work that
                // the single Worked(40) call below uses up.
                monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES, 40);

                // A new, unsaved item returns null, and the completion callback then shows zeros.
                if (EditorTab.GetEditorData().IsNewFlagOn)
                {
                    return null;
                }

                // The path uses the editor's current ItemId rather than par.itemId, and both come
                // from the same editor data when the fetch starts.
                string progressTracking = "oslc/workitems/" + EditorTab.GetEditorData().ItemId + "/progressTracking";

                // The service manager is looked up through the project area's Parent.
                ServiceInterfaceManager repo = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(par.projectArea.Parent);
                IRepositoryOSLCContentService itemService = repo.GetResourceOSLCContentInterface<IRepositoryOSLCContentService>();

                byte[] bResult = itemService.getContent(progressTracking, monitor);
                monitor.Worked(40);
                // A null or empty body yields a null result, which the completion callback shows
                // as zeros.
                if (bResult != null && bResult.Length > 0)
                {
                    string oResult = Encoding.UTF8.GetString(bResult);
                    // A top-level value that is not an object gives null, and the catch in
                    // ParseResponse then returns data with every field at zero.
                    JSONObject response = JSONObject.ParseAny(new StringReader(oResult)) as JSONObject;

                    return ParseResponse(response);
                }
                return null;
            }
            finally
            {
                // Runs on the early return for new items and on exceptions too, so the monitor is
                // always closed.
                monitor.Done();
            }
        }

        private void FetchWorkItemProgressBarCompleted(ParamForFetchProgress argument, WorkItemProgressData result, bool isCanceled, Exception exception)
        {
            try
            {
                // A canceled fetch leaves the bar, captions and tooltip as they were.
                if (isCanceled)
                {
                    return;
                }

                // An error is reported once, and the widget then falls back to a zero bar and zero
                // tooltip.
                if (exception != null)
                {
                    com.ibm.team.foundation.ui.ExceptionHandler.Handle(com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ERROR_TITLE, com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES, exception);
                    ColorProgressBar(0);
                    FillToolTipTexts(null);
                    return;
                }

                if (result != null)
                {
                    var limit = 0L;
                    
                    // The guard avoids dividing by zero, and integer division truncates: 30 hours
                    // done of 120 gives 25, and 1 of 3 gives 33.
                    if (result.TotalWorkHours > 0)
                    {
                        limit = result.WorkHoursDone * 100 / result.TotalWorkHours;
                    }
                    
                    ColorProgressBar(limit);
                    FillToolTipTexts(result);
                }
                else
                {
                    ColorProgressBar(0);
                    FillToolTipTexts(null);
                }
            }
            catch (Exception e)
            {
                // Exceptions raised while updating the bar or tooltip are reported with the same
                // title and message as fetch errors.
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ERROR_TITLE, com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES, e);
            }
        }

        /// <summary>
        /// Each key is used only when its value is an Int64, so missing keys or values of other
        /// types leave their fields at zero. The empty catch means a failure partway through, such
        /// as a conversion overflow, returns whatever fields were already set.
        /// </summary>
        private static WorkItemProgressData ParseResponse(JSONObject response)
        {
            var data = new WorkItemProgressData();
            try
            {
                Int32 effortRemainingTotal = 0;
                var val = response.Get("oslc_pl:itemsCompleted");
                if (val is Int64)
                {
                    data.ItemsCompleted = Convert.ToInt32(val);
                }

                val = response.Get("oslc_pl:itemsRemaining");
                if (val is Int64)
                {
                    // Total of "oslc_pl:itemsCompleted" + "oslc_pl:itemsRemaining"
                    effortRemainingTotal = Convert.ToInt32(val);
                    // TotalItems is set only when itemsRemaining is present; otherwise it stays 0
                    // and ItemsCompletedPercentage stays 0 even if itemsCompleted was read.
                    data.TotalItems = effortRemainingTotal + data.ItemsCompleted;
                }

                val = response.Get("oslc_pl:workCompleted");
                if (val is Int64)
                {
                    // Dividing by 3,600,000 turns milliseconds into whole hours, truncating:
                    // 5,400,000 ms gives 1 hour.
                    data.WorkHoursDone = Convert.ToInt64(val) / 3600000;
                }

                val = response.Get("oslc_pl:effortRemaining");
                if (val is Int64)
                {
                    // Total of "oslc_pl:effortRemaining" + "oslc_pl:workCompleted"
                    data.TotalWorkHours = (Convert.ToInt64(val) / 3600000) + data.WorkHoursDone;
                }

                // This percentage is relative to the remaining items, not to all items: 3
                // estimated of 4 remaining gives 75.
                if (effortRemainingTotal > 0)
                {
                    val = response.Get("oslc_pl:itemsRemainingEffortEstimated");
                    if (val is Int64)
                    {
                        data.EstimatedPercentage = Convert.ToInt32(val) * 100 / effortRemainingTotal;
                    }    
                }

                if (data.TotalItems > 0)
                {
                    // Truncating integer division: 2 completed of 3 total gives 66.
                    data.ItemsCompletedPercentage = data.ItemsCompleted * 100 / data.TotalItems;
                }
            }
            catch
            {
            }

            return data;
        }

        private void ColorProgressBar(long result)
        {
            // Each call replaces the bar's fill with a newly built brush.
            ProgressBarWidget.Fill = GetColorBackground(result);
        }

        /// <summary>
        /// Builds a two-row grid with a bold header in row 0 and the detail lines in row 1, and
        /// also writes both captions. A null result writes zeros in the same formats.
        /// </summary>
        private void FillToolTipTexts(WorkItemProgressData result)
        {
            // Rectangle tooltip
            var toolTipGrid = new Grid
                                  {
                                      Margin = new System.Windows.Thickness(5),
                                      VerticalAlignment = VerticalAlignment.Stretch,
                                      HorizontalAlignment = HorizontalAlignment.Stretch
                                  };
            toolTipGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            toolTipGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Text block
            var header = new TextBlock();
            header.FontWeight = System.Windows.FontWeights.Bold;
            header.Text = com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressBarWidget_ToolTip_Header;
            Grid.SetRow(header, 0);
            toolTipGrid.Children.Add(header);

            var toolTip = new TextBlock();
            if (result != null)
            {
                // The detail text starts with a line break, so there is an empty line below the
                // header.
                toolTip.Text += Environment.NewLine;
                // Format1 receives hours done and total hours, and Format2 receives items
                // completed, total items and the completed percentage.
                toolTip.Text += com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressBarWidget_ToolTip_WHDone + com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.Single_Space + string.Format(com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressBarWidget_ToolTip_Format1, result.WorkHoursDone, result.TotalWorkHours);

                toolTip.Text += Environment.NewLine;
                toolTip.Text += com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressBarWidget_ToolTip_ItemsEstimated + com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.Single_Space + result.EstimatedPercentage + "%";

                toolTip.Text += Environment.NewLine;
                toolTip.Text += com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressBarWidget_ToolTip_ItemsCompleted + com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.Single_Space + string.Format(com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressBarWidget_ToolTip_Format2, result.ItemsCompleted, result.TotalItems, result.ItemsCompletedPercentage);
                toolTip.Text += Environment.NewLine;
                // The captions use the same hour and estimate values as the tooltip, in their own
                // formats.
                ProgressTextBlock.Text = string.Format(com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressWidget_CaptionFormat1, result.WorkHoursDone, result.TotalWorkHours);
                EstimatedTextBlock.Text = string.Format(com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressWidget_CaptionFormat2, result.EstimatedPercentage);
            }
            else
            {

                toolTip.Text += Environment.NewLine;
                toolTip.Text += com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressBarWidget_ToolTip_WHDone + com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.Single_Space + string.Format(com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressBarWidget_ToolTip_Format1, 0, 0);

                toolTip.Text += Environment.NewLine;
                toolTip.Text += com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressBarWidget_ToolTip_ItemsEstimated + com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.Single_Space + 0 + "%";

                toolTip.Text += Environment.NewLine;
                toolTip.Text += com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressBarWidget_ToolTip_ItemsCompleted + com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.Single_Space + string.Format(com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressBarWidget_ToolTip_Format2, 0, 0, 0);
                toolTip.Text += Environment.NewLine;
                ProgressTextBlock.Text = string.Format(com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressWidget_CaptionFormat1, 0, 0);
                EstimatedTextBlock.Text = string.Format(com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ProgressWidget_CaptionFormat2, 0);
            }

            Grid.SetRow(toolTip, 1);
            toolTipGrid.Children.Add(toolTip);
            ProgressBarWidget.ToolTip = toolTipGrid;
        }

        private void FillProgressBar(long level)
        {
        }

        /// <summary>
        /// Returns a linear gradient brush corresponding to the progress level.
        /// </summary>
        /// <param name="level">Progress percentage, 0 to 100.</param>
        /// <returns>Linear gradient brush.</returns>
        private static GradientBrush GetColorBackground(long level)
        {
            // The level sets the offset of the GhostWhite stop: 25 gives 0.25, so the horizontal
            // gradient runs from steel blue at the left edge to ghost white a quarter of the way
            // across, then to white. At 0 the SteelBlue and GhostWhite stops share offset 0.
            double multiplier = level / 100.0;
            GradientBrush result;

            // The constructor already adds WhiteSmoke at offset 0 and White at offset 1, so the
            // stops added below share those offsets.
            result = new LinearGradientBrush(Colors.WhiteSmoke, Colors.White, new Point(0.0, 0.5), new Point(1.0, 0.5));
            result.GradientStops.Add(new GradientStop(Colors.SteelBlue, 0.0));
            result.GradientStops.Add(new GradientStop(Colors.GhostWhite, multiplier));
            result.GradientStops.Add(new GradientStop(Colors.White, 1));
          

            return result;
        }

        #endregion
    }
}
