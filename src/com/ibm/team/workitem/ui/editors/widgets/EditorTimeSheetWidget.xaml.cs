using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Input;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.dialogs.timeentrydialog;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.tpt.rest.items;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.workitem.ui.dialogs.datetimepicker;


namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorTimeSheetWidget.xaml
    /// </summary>
    public partial class EditorTimeSheetWidget : UserControl, INotifyPropertyChanged, IWorkItemEditorWidget
    {

        #region Private Fields

        /// <summary>
        /// Holds the current week range.
        /// </summary>
        private WeekRange currentWeekRange;

        /// <summary>
        /// Holds a list of current editor view entries.
        /// </summary>
        private List<TimeSheetViewEntryItem> timeSheetViewList;

        /// <summary>
        /// Map of selected Timesheet entries that differ from origin with a corresponding list of strings representing the RTC links.
        /// </summary>
        private Dictionary<TimeSheetViewEntryItem, List<string>> ModifiedValuesMap;

        /// <summary>
        /// Map of week range with used time codes.
        /// </summary>
        private Dictionary<string, List<string>> ViewEntryUsedTimeCodeMap;

        /// <summary>
        /// Map of week range with total time spent in hours.
        /// </summary>
        private Dictionary<WeekRange, Double> weekrange_WeekTimeMap ;

        /// <summary>
        /// Map of timecode with the total time in hours across all the weeks.
        /// </summary>
        private Dictionary<string, Double> TimeCode_WorkItemTotal;

        /// <summary>
        /// Represent the view data for timesheet.
        /// </summary>
        private ObservableCollection<TimeSheetViewEntryItem> TimeSheetViewDataContext ;
       
        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Represents instance class of EditorTimeSheetWidget.
        /// </summary>
        public EditorTimeSheetWidget()
        {
            // Must run first: the named elements used below are null until it does.
            InitializeComponent();

            //initialization
            TimeSheetViewDataContext = new ObservableCollection<TimeSheetViewEntryItem>();
            timeSheetViewList = new List<TimeSheetViewEntryItem>();

            //set listview datacontext
            this.TimeSheetListView.DataContext = this.TimeSheetViewDataContext;
            // Must be attached before CurrentWeekRange is first assigned, or the initial week
            // would never be written to WeekDisplayTextBox.
            this.PropertyChanged += new PropertyChangedEventHandler(EditorTimeSheetWidget_PropertyChanged);

            // This assignment raises PropertyChanged, which fills WeekDisplayTextBox and runs
            // RefreshTimeSheetDisplay. The view list is empty at this point, so that refresh never
            // reads TimeCode_WorkItemTotal, which is created below.
            CurrentWeekRange = new WeekRange(DateTime.Now );
            ModifiedValuesMap = new Dictionary<TimeSheetViewEntryItem, List<string>>();
            ViewEntryUsedTimeCodeMap = new Dictionary<string, List<string>>();
            weekrange_WeekTimeMap = new Dictionary<WeekRange, Double>();
            TimeCode_WorkItemTotal = new Dictionary<string, Double>();
        }

        #endregion Constructors

        /// <summary>
        /// Event to bind during datacontext changed.
        /// </summary>
        private void EditorTimeSheetWidget_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentWeekRange")
            {
                this.WeekDisplayTextBox.Text = String.Format(WorkItemUILibraryResources.AbstractWorkItemExplorer_DESCRIPTION_FORMAT,
                    currentWeekRange.StartDate.ToShortDateString(), currentWeekRange.EndDate.ToShortDateString());

                //Load the view for the defined week range.
                RefreshTimeSheetDisplay();
            }
        }

        #region Button Events

        /// <summary>
        /// Button event that displays a dialog for the user to add time entry.
        /// </summary>
        /// <param name="sender">Button represent AddTimeEntry.</param>
        /// <param name="e">Button routed event arg.</param>
        private void Button_AddTimeEntry_Click(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "TimeSheetWidget : Entering - Button_AddTimeEntry_Click ");

            // get the time lines info DTO list
            List<UIItemDTO> timelinesItemDTOList = WorkItemEditorPresentation.DefaultInstance.FetchWorkItemTimeLinesInformation(this.EditorTab.GetEditorData().
                ProjectArea, false);
            // With no time lines for the project area, nothing can be chosen, so no dialog is
            // shown.
            if ((timelinesItemDTOList == null) || (timelinesItemDTOList.Count <= 0))
            {
                return;
            }

            try
            {
                //Filter out time code already used for the selected week range.
                List<UIItemDTO> listToBind = new List<com.ibm.team.tpt.rest.items.UIItemDTO>();
                foreach (UIItemDTO dto in timelinesItemDTOList)
                {
                    listToBind.Add(dto);
                }

                // The used-code map is keyed by the start date's short date string, the same key
                // UpdateViewEntryUsedTimeCodeMap writes.
                if (ViewEntryUsedTimeCodeMap.ContainsKey(this.CurrentWeekRange.StartDate.ToShortDateString()))
                {
                    List<string> usedTimeCode = ViewEntryUsedTimeCodeMap[this.CurrentWeekRange.StartDate.ToShortDateString()];
                    // if there are any timecode/timelines used for the currentweekrange, remove them from the list
                    foreach (string timeCode in usedTimeCode)
                    {
                        // Every DTO whose Label equals a code already used this week is removed,
                        // so the dialog offers each time code at most once per week. Duplicates in
                        // the used list make no difference here.
                        listToBind.RemoveAll(match => match.Label == timeCode);
                    }
                }

                // When every time code is already used this week, there is nothing to add, and the
                // method returns without showing the dialog.
                if ((listToBind == null) || (listToBind.Count <= 0))
                {
                    return;
                }

                string attributeTypeID = null;
                // Type.Identifier wins over TypeId, and a pending type change overrides both with
                // TypeChangedTypeId.
                if (EditorTab.GetEditorData().Type != null)
                    attributeTypeID = EditorTab.GetEditorData().Type.Identifier;
                else //if we don't have the type, use the type Id instead
                    attributeTypeID = EditorTab.GetEditorData().TypeId;

                //In case of new work item creation , show type list immediately and then Type Id field will have value
                if (EditorTab.GetEditorData().IsTypeChange)
                    attributeTypeID = EditorTab.GetEditorData().TypeChangedTypeId;

                // open the dialog
                TimeEntryInputDialog timeEntryInputDialog = new TimeEntryInputDialog(WorkItemUILibraryResources.TimeSheetEntry_AddTimeEntry, listToBind, this.CurrentWeekRange, EditorTab.GetEditorData().Repository, attributeTypeID);
                WPFUtil.ShowModalDialog(timeEntryInputDialog);

                if (timeEntryInputDialog.DialogResult == true)
                {
                    //append new view item
                    TimeSheetViewEntryItem entryItem = timeEntryInputDialog.GetViewEntry();
                    // The entry joins the master list and its code is recorded for its week, so
                    // the next Add no longer offers that code.
                    timeSheetViewList.Add(entryItem);
                    UpdateViewEntryUsedTimeCodeMap(entryItem.CorrespondingWeek, entryItem.TimeCode);

                     //collect modified values and update
                    List<string> modifiedValues = timeEntryInputDialog.GetResultMap();
                    UpdateModifiedValuesMap(entryItem, modifiedValues);

                    //Load the view for the defined week range.
                    RefreshTimeSheetDisplay();
                    EditorTab.SetPageDirty(e);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, WorkItemUILibraryResources.ERROR_TITLE,
                                                            WorkItemUILibraryResources.ERROR_TITLE, ex);
            }


            RTCTrace.Msg(TraceLevel.Verbose, "TimeSheetWidget : Exiting - Button_AddTimeEntry_Click ");
        }

        /// <summary>
        /// Button event that displays a dialog for the user to edit time entry.
        /// </summary>
        /// <param name="sender">Button represent EditTimeEntry.</param>
        /// <param name="e">Button routed event arg.</param>
        private void Button_EditTimeEntry_Click(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "TimeSheetWidget : Entering - Button_EditTimeEntry_Click ");

            //Get the selected entry.
            TimeSheetViewEntryItem selectedItem = TimeSheetListView.SelectedItem as TimeSheetViewEntryItem;
            if (selectedItem == null)
            {
                return;
            }

            EditTimeEntry(selectedItem, e);

            RTCTrace.Msg(TraceLevel.Verbose, "TimeSheetWidget : Exiting - Button_EditTimeEntry_Click ");
        }

        /// <summary>
        /// Method that displays a dialog for the user to edit time entry.
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <param name="e"></param>
        private void EditTimeEntry(TimeSheetViewEntryItem selectedItem, EventArgs e)
        {
            try
            {
                if (selectedItem == null)
                {
                    return;
                }


                // get the time lines info DTO list
                List<UIItemDTO> timelinesItemDTOList = WorkItemEditorPresentation.DefaultInstance.FetchWorkItemTimeLinesInformation(this.EditorTab.GetEditorData().
                    ProjectArea, false);
                if ((timelinesItemDTOList == null) || (timelinesItemDTOList.Count <= 0))
                {
                    return;
                }

                // from the time lines info DTO list filter out only time code for the selected list item 
                List<UIItemDTO> listToBind = new List<com.ibm.team.tpt.rest.items.UIItemDTO>();
                // Only the entry's own time code is offered, so an edit cannot move an entry to
                // another code.
                foreach (UIItemDTO dto in timelinesItemDTOList)
                {
                    if (dto.Label == selectedItem.TimeCode)
                    {
                        listToBind.Add(dto);
                        
                    }
                }

                // If the entry's code is no longer among the project area's time lines, the edit
                // ends without a dialog.
                if ((listToBind == null) || (listToBind.Count <= 0))
                {
                    return;
                }

                string attributeTypeID = null;

                if (EditorTab.GetEditorData().Type != null)
                    attributeTypeID = EditorTab.GetEditorData().Type.Identifier;
                else //if we don't have the type, use the type Id instead
                    attributeTypeID = EditorTab.GetEditorData().TypeId;

                //In case of new work item creation , show type list immediately and then Type Id field will have value
                if (EditorTab.GetEditorData().IsTypeChange)
                    attributeTypeID = EditorTab.GetEditorData().TypeChangedTypeId;

                TimeEntryInputDialog timeEntryInputDialog = new TimeEntryInputDialog(WorkItemUILibraryResources.TimeSheetEntry_EditTimeEntry, listToBind, selectedItem, EditorTab.GetEditorData().Repository, attributeTypeID);
                WPFUtil.ShowModalDialog(timeEntryInputDialog);

                if (timeEntryInputDialog.DialogResult == true)
                {
                    //append new view item
                    TimeSheetViewEntryItem entryItem = timeEntryInputDialog.GetViewEntry();
                    // The code is recorded again for its week. Repeated edits append duplicates to
                    // that list, which the Add filter tolerates.
                    UpdateViewEntryUsedTimeCodeMap(entryItem.CorrespondingWeek, entryItem.TimeCode);

                    //collect modified values and update
                    List<string> modifiedValues = timeEntryInputDialog.GetResultMap();
                    // A null result leaves ModifiedValuesMap unchanged for this entry, but the
                    // view is still refreshed and the page marked dirty.
                    if (modifiedValues != null)
                    {
                        UpdateModifiedValuesMap(entryItem, modifiedValues);
                    }

                    //Load the view for the defined week range.
                    RefreshTimeSheetDisplay();
                    EditorTab.SetPageDirty(e);
                }
            }

            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, WorkItemUILibraryResources.ERROR_TITLE,
                                                            WorkItemUILibraryResources.ERROR_TITLE, ex);
            }
        }

        /// <summary>
        /// Button event that delete the selected time sheet item.
        /// </summary>
        /// <param name="sender">Button represent DeleteTimeEntry.</param>
        /// <param name="e">Button routed event arg.</param>
        private void Button_DeleteTimeEntry_Click(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "TimeSheetWidget : Entering - Button_DeleteTimeEntry_Click ");

            //Get the selected entry.
            TimeSheetViewEntryItem selectedItem = TimeSheetListView.SelectedItem as TimeSheetViewEntryItem;
            if (selectedItem == null)
            {
                return;
            }

            //remove from timesheetview list.
            timeSheetViewList.Remove(selectedItem);

            //release the time code of a deleted new entry for its week; a saved entry stays on the server,
            //so its code stays used.
            string weekKey = selectedItem.CorrespondingWeek.StartDate.ToShortDateString();
            if (selectedItem.IsNewItem == ViewStatusTag.New && ViewEntryUsedTimeCodeMap.ContainsKey(weekKey))
            {
                ViewEntryUsedTimeCodeMap[weekKey].RemoveAll(code => code == selectedItem.TimeCode);
            }

            //remove pending modifications of the deleted entry.
            if (ModifiedValuesMap.ContainsKey(selectedItem))
            {
                // Dropping the entry's pending links keeps them from being posted on save.
                ModifiedValuesMap.Remove(selectedItem);
            }

            //Refresh the view with updated list.
            RefreshTimeSheetDisplay();
            EditorTab.SetPageDirty(e);

            RTCTrace.Msg(TraceLevel.Verbose, "TimeSheetWidget : Exiting - Button_DeleteTimeEntry_Click ");
        }

   
        /// <summary>
        /// Button event that display week range picker.
        /// </summary>
        private void WeekPickerImageHyperlink_Click(object sender, RoutedEventArgs e)
        {
            //Display the week picker to user
            DateTimeWindow weekPicker = new DateTimeWindow();
            WPFUtil.ShowModalDialog(weekPicker);

            //return if the result equals empty string
            if (String.IsNullOrEmpty(weekPicker.DisplayDate))
            {
                return;
            }

            //Derive the WeekRange from user selection.
            DateTime selectedDate = weekPicker.SelectedDate;
            this.CurrentWeekRange = new WeekRange(selectedDate);
        }


        /// <summary>
        /// Button event handler that display previous week.
        /// </summary>
        private void PreviousWeekHyperlink_Click(object sender, RoutedEventArgs e)
        {
            //substract 3 days from start day 
            DateTime previousWeeksDate = CurrentWeekRange.StartDate.Subtract(TimeSpan.FromDays(3));
            this.CurrentWeekRange = new WeekRange(previousWeeksDate);
           
        }

        #endregion Button Events

        #region Load TimeSheet Method

        /// <summary>
        /// Method that fetches all timesheet view items and loads it upon purpose.
        /// </summary>
        private void RefreshTimeSheetDisplay()
        {
            //clear old content to refresh data again
            this.TimeSheetViewDataContext.Clear();
            // An empty list leaves the view cleared.
            if (this.timeSheetViewList.Count > 0)
            {
                foreach (TimeSheetViewEntryItem viewEntry in this.timeSheetViewList)
                {
                    // Weeks are matched by their short date strings. Only the calendar dates of
                    // start and end count, not the time of day, and the strings follow the current
                    // culture's date format.
                    if (viewEntry.CorrespondingWeek.StartDate.ToShortDateString().Equals(this.CurrentWeekRange.StartDate.ToShortDateString()))
                    {
                        if (viewEntry.CorrespondingWeek.EndDate.ToShortDateString().Equals(this.CurrentWeekRange.EndDate.ToShortDateString()))
                        {
                                //Update the total column with the hours of the time code if found
                                if (TimeCode_WorkItemTotal.ContainsKey(viewEntry.TimeCode))
                                {
                                    // The total is per time code across every loaded week, so each
                                    // week's row for the same code shows the same figure. Codes
                                    // missing from the map keep the Total_Time they already had.
                                    double hourFormat = TimeCode_WorkItemTotal[viewEntry.TimeCode];
                                    viewEntry.Total_Time = hourFormat.ToString();
                                }
                          
                            this.TimeSheetViewDataContext.Add(viewEntry);
                        }//if end date matches
                    }//if start date matches
                }//foreach

            }//TimeSheetViewList
        }

        /// <summary>
        /// Event triggers when user selection changes .
        /// </summary>
        private void TimeSheetListView_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            //Get the selected item - enable / disable the delete / edit buttons
            TimeSheetViewEntryItem timeSheetViewEntryItem = TimeSheetListView.SelectedItem as TimeSheetViewEntryItem;
            if (timeSheetViewEntryItem != null)
            {
                Button_DeleteTimeEntry.IsEnabled = true;
                Button_EditTimeEntry.IsEnabled = true;
            }
            else
            {
                Button_DeleteTimeEntry.IsEnabled = false;
                Button_EditTimeEntry.IsEnabled = false;
            }
           
        }

        /// <summary>
        /// Event triggers when user double clicks an entry.
        /// </summary>
        private void TimeSheetListView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "TimeSheetWidget : Entering - DoubleClick_EditTimeEntry");

            //Get the selected entry.
            TimeSheetViewEntryItem selectedItem = TimeSheetListView.SelectedItem as TimeSheetViewEntryItem;
            if (selectedItem == null)
            {
                return;
            }

            EditTimeEntry(selectedItem, e);

            RTCTrace.Msg(TraceLevel.Verbose, "TimeSheetWidget : Exiting - DoubleClick_EditTimeEntry ");
        }

        /// <summary>
        /// Method that fetches timeSheetViewEntryItem from the attribute link data.
        /// </summary>
        /// <param name="weekEntry"></param>
        /// <param name="target"></param>
        private void GetTimeSheetViewEntryItem(WeekRange weekEntry, TimeSheetEntryDTO target)
        {

            //Search matching TimeSheetViewEntryItem, if not exist create the new view item entry.
            TimeSheetViewEntryItem searchedItem = null;
            Boolean isNeedToReplaceWeekRange = false;
            foreach (TimeSheetViewEntryItem obj in timeSheetViewList)
            {
                // Weeks are matched here by DateTime equality, including the time of day.
                // RefreshTimeSheetDisplay compares short date strings only.
                if (obj.CorrespondingWeek.StartDate.Equals(weekEntry.StartDate))
                {
                    if (obj.CorrespondingWeek.EndDate.Equals(weekEntry.EndDate))
                    {
                        if (obj.TimeCode.Equals(target.TimeCode))
                        {
                            searchedItem = obj;
                            break;
                        }//if tt
                        // A row for the same week but another time code was found, so a new row
                        // reuses that row's WeekRange instance. All rows of a week then share one
                        // WeekRange object, and their hours collect under one key in
                        // weekrange_WeekTimeMap even if WeekRange compares by reference. The loop
                        // does not stop here; only an exact time code match breaks out.
                        weekEntry = obj.CorrespondingWeek;
                        isNeedToReplaceWeekRange = true;
                    }
                }
            }

            //get the new view item.
            if (searchedItem == null)
            {
              
                //Create new view.
                searchedItem = new TimeSheetViewEntryItem(weekEntry);
                // Rows built from loaded links are tagged ViewStatusTag.None.
                searchedItem.IsNewItem = ViewStatusTag.None;
                timeSheetViewList.Add(searchedItem);
                TimeSheetViewEntryItem.UpdateViewData(searchedItem, target);
             
                updateWeekrange_WeekTimeMap(searchedItem.CorrespondingWeek, target.TimeSpent, isNeedToReplaceWeekRange);
                UpdateTimeCode_WorkItemTotal(searchedItem.TimeCode, target.TimeSpent);
            }
            else
            {
                // A further link for the same week and time code is merged into the existing row,
                // and its hours are added to both totals.
                TimeSheetViewEntryItem.UpdateViewData(searchedItem, target);
                updateWeekrange_WeekTimeMap(searchedItem.CorrespondingWeek, target.TimeSpent , false);
                UpdateTimeCode_WorkItemTotal(searchedItem.TimeCode, target.TimeSpent);
            }
        }

        /// <summary>
        /// Method that update the total time spent per timecode.
        /// </summary>
        /// <param name="timeCode"></param>
        /// <param name="weekTotal_Time"></param>
        private void UpdateTimeCode_WorkItemTotal(String timeCode, long weekTotal_Time)
        {
            // TimeSpent is treated as milliseconds: 27,000,000 ms / 3,600,000 gives 7.5 hours. The
            // hours are added to whatever the time code already holds across all weeks.
            double hourFormat = weekTotal_Time / (1000.0 * 60 * 60);
            if (TimeCode_WorkItemTotal.ContainsKey(timeCode))
            {
                TimeCode_WorkItemTotal[timeCode] += hourFormat;
            }
            else
            {
                TimeCode_WorkItemTotal.Add(timeCode, hourFormat);
            }
        }

        /// <summary>
        /// Method that update the weekrange and corresponding weekTime (011, 15 hours )value.
        /// </summary>
        /// <param name="weekEntry"></param>
        /// <param name="tt"></param>
        /// <param name="isReplaceTrue"></param>
        private void updateWeekrange_WeekTimeMap(WeekRange weekEntry,long tt,Boolean isReplaceTrue)
        {
            // Same millisecond-to-hour conversion as UpdateTimeCode_WorkItemTotal. For example,
            // 9,000,000 ms adds 2.5 hours to the week.
            double weektime = tt / (1000.0 * 60 * 60);
            if (weekrange_WeekTimeMap.ContainsKey(weekEntry))
            {
                weekrange_WeekTimeMap[weekEntry] += weektime;
            }
            else
            {
                weekrange_WeekTimeMap.Add(weekEntry, weektime);
            }
        }

        /// <summary>
        /// Method that returns weekRange object for the date, if succeeds otherwise null.
        /// </summary>
        /// <param name="dateString"></param>
        private WeekRange GetWeekRangeForGivenDate(String dateString)
        {
            DateTime actualDate = new DateTime();

            //validate the parameter first
            if (DateTime.TryParse(dateString,
                        CultureInfo.CurrentCulture,
                        DateTimeStyles.AdjustToUniversal,
                        out actualDate) == true)
            {
                return new WeekRange(actualDate);

            }   
            return null;

        }

        #endregion Load TimeSheet Method

        #region Quick Info View Method Subroutines

        /// <summary>
        /// Rebuilds the quick info document from scratch, one hyperlink per week in
        /// weekrange_WeekTimeMap showing its dates and hours. Clicking a link moves the sheet to
        /// that week.
        /// </summary>
        private void UpdateQuickInfo()
        {
            //create document for the main quick info display 
            FlowDocument quickInfoDoc = new FlowDocument();
            if (weekrange_WeekTimeMap != null && weekrange_WeekTimeMap.Count > 0)
            {
                // Dictionary enumeration order is not guaranteed, so the weeks are not necessarily
                // listed by date.
                Dictionary<WeekRange, Double>.KeyCollection keyCollection = weekrange_WeekTimeMap.Keys;
                foreach (WeekRange keyWeek in keyCollection)
                {
                    Paragraph par = new Paragraph();
                    par.LineHeight = 15;
                    par.Margin = new Thickness(5, 10, 5, 10);
                    Hyperlink hLink = new Hyperlink(new Run(String.Format(WorkItemUILibraryResources.TimeSheet_QuickInfo_Format,
                                                          keyWeek.StartDate.ToShortDateString(), keyWeek.EndDate.ToShortDateString(),
                                                          weekrange_WeekTimeMap[keyWeek].ToString())));
                    hLink.Click += new RoutedEventHandler(QuickInfo_Hyperlink_Click);
                    // CommandParameter only carries the WeekRange to QuickInfo_Hyperlink_Click; no
                    // command is bound.
                    hLink.CommandParameter = keyWeek;
                    par.Inlines.Add(hLink);
                    quickInfoDoc.Blocks.Add(par);
                }

            }
            //assign it to the doc viewer
            this.QuickInfoDocViewer.Document = quickInfoDoc;
        }

        /// <summary>
        /// Event called when the quickinfo text is clicked.
        /// </summary>
        private void QuickInfo_Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            //Get the week range from clicked inline element
            if (e.OriginalSource is Hyperlink)
            {
                WeekRange weekRangeMapping = ((Hyperlink)e.OriginalSource).CommandParameter as WeekRange;
                if (weekRangeMapping != null)
                {
                    // Assigning raises PropertyChanged, which shows the clicked week and refreshes
                    // the list.
                    CurrentWeekRange = weekRangeMapping;
                }
            }
            e.Handled = true; //Dont bubble the event
        }
        #endregion QuickInfo View Method Subroutine

        #region Button Events
        /// <summary>
        /// Button event handler that display next week.
        /// </summary>
        private void NextWeekHyperlink_Click(object sender, RoutedEventArgs e)
        {
            //add 3 days to end day 
            DateTime nextWeeksDate = this.CurrentWeekRange.EndDate.Add(TimeSpan.FromDays(3));
            // A date three days after EndDate lies after the current range, so the range built
            // from it is a later week.
            this.CurrentWeekRange = new WeekRange(nextWeeksDate);
        }

        /// <summary>
        /// Method that updates time code used map corresponding to the week range.
        /// </summary>
        /// <param name="weekRange"></param>
        /// <param name="timeCode"></param>
        private void UpdateViewEntryUsedTimeCodeMap(WeekRange weekRange, string timeCode)
        {
            // Keyed by the start date's short date string. Codes are appended without checking for
            // duplicates.
            if (!ViewEntryUsedTimeCodeMap.ContainsKey(weekRange.StartDate.ToShortDateString()))
            {
                ViewEntryUsedTimeCodeMap.Add(weekRange.StartDate.ToShortDateString(), new List<string>());
            }
            ViewEntryUsedTimeCodeMap[weekRange.StartDate.ToShortDateString()].Add(timeCode);
        }

        /// <summary>
        /// Method that updates the modified values map with modified values.
        /// </summary>
        /// <param name="viewItem"></param>
        /// <param name="modofiedValues"></param>
        private void UpdateModifiedValuesMap(TimeSheetViewEntryItem viewItem, List<String> modofiedValues)
        {
            // Keyed by the entry instance. AddRange appends, so repeated edits accumulate link
            // strings, and all of them are posted on save.
            if (!ModifiedValuesMap.ContainsKey(viewItem))
            {
                ModifiedValuesMap.Add(viewItem, new List<string>());
            }
            ModifiedValuesMap[viewItem].AddRange(modofiedValues);
        }

        #endregion Button Events
         
        #region Properties

        /// <summary>
        /// Property that gets and sets current week range.
        /// </summary>
        internal WeekRange CurrentWeekRange
        {
            get
            {
                return this.currentWeekRange;
            }

            set
            {
                // The event is raised on every assignment, even of the same range, so each
                // assignment rewrites the week text and refreshes the list.
                this.currentWeekRange = value;

                //Notify this property value has been changed to registered subscribers.
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentWeekRange"));
            }
        }

        #endregion Properties

        #region IWorkItemEditorWidget Members

        public void SubscribeToEvents()
        {

        }

        public void UnSubscribeToEvents()
        {

        }

        /// <summary>
        /// Timesheet widget does not have moment Icon to display.
        /// </summary>
        /// <returns></returns>
        public bool HasIconDisplay() { return false; }

        public virtual void SetWidgetDataContext(object context)
        {
            // All state is cleared first, so each call rebuilds the sheet from the work item's
            // links alone, and entries added since the last load are dropped.
            this.TimeSheetViewDataContext.Clear();
            this.timeSheetViewList.Clear();
            this.ModifiedValuesMap.Clear();
            this.ViewEntryUsedTimeCodeMap.Clear();
            this.weekrange_WeekTimeMap.Clear();
            this.TimeCode_WorkItemTotal.Clear();

            //populate timelinelist for predefined values for this project area
            WorkItemEditorPresentation.DefaultInstance.FetchWorkItemTimeLinesInformation(this.EditorTab.GetEditorData().
                    ProjectArea, false);
            try
            {
                List<EditorLinksDataFields> FilteredLinksDataFieldValues = EditorTab.GetEditorData().GetWorkItemLinkDataList();
                if (FilteredLinksDataFieldValues != null)
                {
                    foreach (EditorLinksDataFields widgetLinks in FilteredLinksDataFieldValues)
                    {
                        // Only links of the time sheet entry link type contribute rows.
                        if ((widgetLinks.Id != null) && (widgetLinks.Id.Equals("com.ibm.team.workitem.linktype.timeSheetEntry")))
                        {
                            List<LinkData> widgetLinkDatas = widgetLinks.LinkDataList;
                            if (widgetLinkDatas != null)
                            {
                                foreach (LinkData extWidgetData in widgetLinkDatas)
                                {
                                    //if user has deleted time sheet entries, then target for the link data will be null
                                    TimeSheetEntryDTO entryObj = extWidgetData.Target as TimeSheetEntryDTO;
                                    if (entryObj != null)
                                    {
                                        // Entries whose StartDate does not parse are skipped.
                                        WeekRange weekRangeMapping = GetWeekRangeForGivenDate(entryObj.StartDate);
                                        if (weekRangeMapping != null)
                                        {
                                            //This function creates a viewEntry item for unique tepple and associate link data with it.
                                            GetTimeSheetViewEntryItem(weekRangeMapping, entryObj);

                                            //update timecode map based on week range
                                            UpdateViewEntryUsedTimeCodeMap(weekRangeMapping, entryObj.TimeCode);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }

                //Refresh the time sheet display with new items.
                RefreshTimeSheetDisplay();
            }

            catch (Exception oEx)
            {
                // The error is only logged. Rows loaded before the failure stay in the list, and
                // the display is not refreshed.
                RTCTrace.Msg(TraceLevel.Error, " Error while populating links data " + oEx.Message);
            }
        }

        public virtual void SetWidgetCurrentValue(object value)
        {
            UnSubscribeToEvents();

            // Quick info is built from weekrange_WeekTimeMap, which only the link load in
            // SetWidgetDataContext fills; the add, edit and delete handlers do not zenvonor.
            IsValueSet = true;

            //we update the quickInfo as this function could be called multiple times - when added and then while page refresh when new workitem is created
            UpdateQuickInfo();

            SubscribeToEvents();
        }

        public void SetWidgetModifiedValue(object context)
        {
            // The context is not read; any call marks the widget modified and the page dirty.
            IsModified = true;
            EditorTab.SetPageDirty(new EventArgs());
        }

        /// <summary>
        /// Posts the modified time sheet links and the total time spent to the editor tab.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            //update the modified values meanst where TimeSheetEntryDTO has been modified
            if (ModifiedValuesMap.Count > 0)
            {
                // Runs only when some entry was added or edited. Link strings are posted entry by
                // entry, then timeSpent once.
                Dictionary<TimeSheetViewEntryItem, List<string>>.KeyCollection keys = ModifiedValuesMap.Keys;
                foreach (TimeSheetViewEntryItem viewItem in keys)
                {
                    List<string> postOperationLinkList = ModifiedValuesMap[viewItem];
                    if (postOperationLinkList != null)
                    {
                        foreach (String postLink in postOperationLinkList)
                        {
                            EditorTab.UpdateSaveLinksData(postLink);
                        }
                    }
                }

                //Set the total time spend which is the calculation of total time values of each week
                //This udpatation reqires only when there is a modifoed item
                double totalValue;
                // timeSpent is posted as hours formatted by double.ToString, or as -1 when the sum
                // is not positive.
                if (GetCumulativeTimespent(out totalValue))
                {
                    EditorTab.UpdateSaveAttributeData("timeSpent", totalValue.ToString());
                }
                else
                {
                    RTCTrace.Msg(TraceLevel.Error, String.Format("TimeSpentEntry: Error posting total time spent entry"));
                }
            }
        }

        /// <summary>
        /// Sums the week totals of all entries.
        /// </summary>
        /// <param name="totalValue"></param>
        /// <returns></returns>
        private bool GetCumulativeTimespent(out double totalValue)
        {
            // The rows in timeSheetViewList are summed, that is, the rows of every loaded week.
            // For example, WeekTotal_Time values "7.5" and "2" give 9.5.
            totalValue = 0;
            double tempValue;

            //This udpatation requires only when there is a modified item
            if (timeSheetViewList != null)
            {
                foreach (TimeSheetViewEntryItem obj in timeSheetViewList)
                {
                    tempValue = 0;

                    // Double.TryParse uses the current culture, so WeekTotal_Time must be in that
                    // culture's number format.
                    if (Double.TryParse(obj.WeekTotal_Time, out tempValue))
                    {
                        totalValue += tempValue;
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Error, String.Format("TimeSpentEntry: Could not parse the value {0}",
                                                         obj.WeekTotal_Time));
                        // One unparsable row fails the whole sum. The caller then logs an error
                        // and posts no timeSpent value.
                        totalValue = -1;
                        return false;
                    }
                }
            }

            //we don't want to post a value of -.000hrs as totalvalue, it should only be either -1 or positive integer
            if (totalValue <= 0)
            {
                totalValue = -1;
            }
            return true;
        }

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

        public string WidgetIdentifier
        {
            get;
            set;
        }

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

        public TextBlock MessageBoard
        {
            get;
            set;
        }

        public bool HasValidValue
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsLabelOrientationHorizontal()
        {
            return false;
        }

        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        //Raises a PropertyChanged event
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Null when nothing has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        #endregion

    }
}
