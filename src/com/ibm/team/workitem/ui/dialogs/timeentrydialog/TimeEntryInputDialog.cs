/*
 * A dialog for entering one timesheet line's hours for a week, either as a new line or as an edit
 * of an existing row. Each of the seven day boxes sets its own changed flag on any text change and
 * revalidates all seven boxes. The action button is on only while every box parses to a value from
 * 0 to 24. The caller then reads two results driven by the same flags. GetResultMap turns flagged,
 * parseable days into JSON link commands stamped with the work type and current user ID.
 * GetViewEntry copies flagged days from the bound TimeEntryData into a display row.
 */
namespace com.ibm.team.workitem.ui.dialogs.timeentrydialog {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using com.ibm.team.repository.client;
    using com.ibm.team.workitem.ui.editors.widgets;
    using com.ibm.team.foundation.json;
    using com.ibm.team.tpt.rest.items;
    using com.ibm.team.workitem.ui;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.usercontrols;
    public partial class TimeEntryInputDialog : com.ibm.team.foundation.ui.dialogs.RTCDialog, System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// True only after the constructor that takes a WeekRange. GetViewEntry uses it to choose
        /// between building a fresh row and mutating CurrentViewItem.
        /// </summary>
        private readonly bool isNewTimeLine;
        /// <summary>
        /// Sunday is StartDate itself, and Monday to Saturday are offset from it by 1 to 6 days.
        /// </summary>
        private com.ibm.team.workitem.ui.editors.widgets.WeekRange weekRange;
        private string userName;
        private string typeID;
        /// <summary>
        /// Null for a new line, so every per-day ItemId lookup is skipped and every command becomes
        /// an addLink.
        /// </summary>
        private com.ibm.team.workitem.ui.editors.widgets.TimeSheetViewEntryItem CurrentViewItem;
        /// <summary>
        /// There is one flag per day. Only days whose flag is set reach the server commands or the
        /// returned row.
        /// </summary>
        private bool isSundayChanged = false;
        private bool isMondayChanged = false;
        private bool isTuesdayChanged = false;
        private bool isWednesdayChanged = false;
        private bool isThursdayChanged = false;
        private bool isFridayChanged = false;
        private bool isSatdayChanged = false;
        /// <summary>
        /// New-line mode starts from an all-zero model and leaves the time-code list enabled with
        /// its first entry selected. It stores the logged-in contributor's user ID, which becomes
        /// the creator of every command.
        /// </summary>
        public TimeEntryInputDialog(
                    string dialogTitle,
                    System.Collections.Generic.List<com.ibm.team.tpt.rest.items.UIItemDTO> types,com.ibm.team.workitem.ui.editors.widgets.WeekRange weekRange,
                    com.ibm.team.repository.common.ITeamRepository repository, string typeId) {
            InitializeComponent();
            this.DataContext = new TimeEntryData();
            this.Title = dialogTitle;
            this.TimeCodeCombo.ItemsSource = types;
            this.TimeCodeCombo.SelectedIndex = 0;
            this.isNewTimeLine = true;
            this.weekRange = weekRange;
            com.ibm.team.repository.Contributor currentUser = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
            this.userName = currentUser.UserId;
            this.typeID = typeId;
            SubscribeEvents();
            this.ButtonPanel.SetActionHandler(this);
        }
        /// <summary>
        /// Edit mode seeds the model with the selected row's hours and takes the week from that
        /// row. The time-code list is locked on its first entry, and that entry's label is what
        /// GetResultMap sends as the time code.
        /// </summary>
        internal TimeEntryInputDialog(
                    string dialogTitle,
                    System.Collections.Generic.List<com.ibm.team.tpt.rest.items.UIItemDTO> types,com.ibm.team.workitem.ui.editors.widgets.TimeSheetViewEntryItem selectedItem,
                    com.ibm.team.repository.common.ITeamRepository repository, string typeId) {
            InitializeComponent();
            this.CurrentViewItem = selectedItem;
            this.DataContext = new TimeEntryData(selectedItem);
            this.Title = dialogTitle;
            this.TimeCodeCombo.ItemsSource = types;
            this.TimeCodeCombo.SelectedIndex = 0;
            this.TimeCodeCombo.IsEnabled = false;
            this.isNewTimeLine = false;
            this.weekRange = selectedItem.CorrespondingWeek;
            com.ibm.team.repository.Contributor currentUser = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
            this.userName = currentUser.UserId;
            this.typeID = typeId;
            SubscribeEvents();
            this.ButtonPanel.SetActionHandler(this);
        }
        /// <summary>
        /// The flag is set on any edit, even one that restores the original value, and it stays
        /// set. Only flagged days are sent or copied back. Every edit validates all seven boxes, so
        /// an empty box disables the action button.
        /// </summary>
        private void Sunday_Text_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            this.isSundayChanged = true;
            this.EnableActionButton();
        }
        private void Monday_Text_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            this.isMondayChanged = true;
            this.EnableActionButton();
        }
        private void Tuesday_Text_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            this.isTuesdayChanged = true;
            this.EnableActionButton();
        }
        private void Wednesday_Text_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            this.isWednesdayChanged = true;
            this.EnableActionButton();
        }
        private void Thursday_Text_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            this.isThursdayChanged = true;
            this.EnableActionButton();
        }
        private void Friday_Text_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            this.isFridayChanged = true;
            this.EnableActionButton();
        }
        private void Saturday_Text_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            this.isSatdayChanged = true;
            this.EnableActionButton();
        }
        /// <summary>
        /// Wires each day box to its own handler. This must run after InitializeComponent, which
        /// creates the boxes.
        /// </summary>
        private void SubscribeEvents(){
            this.Sunday_Text.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Sunday_Text_TextChanged);
            this.Monday_Text.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Monday_Text_TextChanged);
            this.Tuesday_Text.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Tuesday_Text_TextChanged);
            this.Wednesday_Text.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Wednesday_Text_TextChanged);
            this.Thursday_Text.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Thursday_Text_TextChanged);
            this.Friday_Text.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Friday_Text_TextChanged);
            this.Saturday_Text.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Saturday_Text_TextChanged);
        }
        /// <summary>
        /// Returns one serialized JSON command per entry from GetModifiedDates, in
        /// Sunday-to-Saturday order. A day without a stored ItemId becomes an addLink named "link".
        /// A day with one becomes an updateLink named "Time Sheet Entry" whose item also carries
        /// that ID. Both constructors select the first time code, so the selected item's Label is
        /// read; an empty type list would leave nothing selected.
        /// </summary>
        internal System.Collections.Generic.List<string> GetResultMap() {
            System.Collections.Generic.List<TimeEntryStoreStructure> timeEntryInfo = this.GetModifiedDates();
            System.Collections.Generic.List<string> activities = new System.Collections.Generic.List<string>();
            foreach (TimeEntryStoreStructure entry in timeEntryInfo) {
                com.ibm.team.foundation.json.JSONObject link = new com.ibm.team.foundation.json.JSONObject();
                if (string.IsNullOrEmpty(entry.ItemId)) {
                    link.Put("cmd", "addLink");
                }
                else {
                    link.Put("cmd", "updateLink");
                }
                link.Put("type", "com.ibm.team.workitem.linktype.timeSheetEntry");
                link.Put("end", "target");
                if (string.IsNullOrEmpty(entry.ItemId)) {
                    link.Put("name", "link");
                }
                else {
                    link.Put("name", "Time Sheet Entry");
                }
                com.ibm.team.foundation.json.JSONObject item = new com.ibm.team.foundation.json.JSONObject();
                com.ibm.team.tpt.rest.items.UIItemDTO currentSelectedItem = TimeCodeCombo.SelectedItem as com.ibm.team.tpt.rest.items.UIItemDTO;
                // The string comes from GetModifiedDates, already converted to UTC in the
                // round-trip format.
                item.Put("startDate", entry.startDate);//  Time in UTC
                // Converts hours to milliseconds: 1.5 hours gives 1.5 × 3,600,000 = 5,400,000.
                item.Put("timeSpent", entry.timeSpent * 3600000);
                // Every command carries the work type passed to the constructor.
                item.Put("workType", typeID);
                if (!string.IsNullOrEmpty(entry.ItemId)) {
                    item.Put("itemId", entry.ItemId);
                }
                item.Put("timeCode", currentSelectedItem.Label);
                com.ibm.team.foundation.json.JSONObject creator = new com.ibm.team.foundation.json.JSONObject();
                creator.Put("userId", userName);
                item.Put("creator", creator);
                link.Put("item", item);
                activities.Add(link.ToString(false));
            }
            return activities;
        }
        /// <summary>
        /// Collects an entry for each flagged day whose box is non-empty and parses as a double. A
        /// cleared or unparsable box adds nothing, so clearing a day produces no command for it.
        /// Values are not range-checked here.
        /// </summary>
        private System.Collections.Generic.List<TimeEntryStoreStructure> GetModifiedDates() {
            System.Collections.Generic.List<TimeEntryStoreStructure> timeData = new System.Collections.Generic.List<TimeEntryStoreStructure>();
            if (this.isSundayChanged) {
                TimeEntryStoreStructure st = new TimeEntryStoreStructure();
                if (!string.IsNullOrEmpty(Sunday_Text.Text)) {
                    // Converts to UTC and writes the round-trip format. The later days use "o",
                    // which yields the same format, so the duplicate check compares like with
                    // like.
                    st.startDate = this.weekRange.StartDate.ToUniversalTime().ToString("O");
                    if (Double.TryParse(Sunday_Text.Text, out st.timeSpent)) {
                        // When editing, this keeps the day's existing entry ID so the command
                        // updates that entry rather than adding a new one.
                        if (this.CurrentViewItem != null && this.CurrentViewItem.Sun_Data != null) {
                            st.ItemId = this.CurrentViewItem.Sun_Data.EntryItemId;
                        }
                        // Skips an entry whose UTC start string is already listed. Each day has a
                        // different offset, so each flagged day normally gets its own string.
                        if (!timeData.Exists(match => match.startDate.Equals(st.startDate))) {
                            timeData.Add(st);
                        }
                    }
                }
            }
            if (this.isMondayChanged) {
                TimeEntryStoreStructure st = new TimeEntryStoreStructure();
                if (!string.IsNullOrEmpty(Monday_Text.Text)) {
                    st.startDate = this.weekRange.StartDate.AddDays(1).ToUniversalTime().ToString("o");
                    if (Double.TryParse(Monday_Text.Text, out st.timeSpent)) {
                        if (this.CurrentViewItem != null && this.CurrentViewItem.Mon_Data != null) {
                            st.ItemId = this.CurrentViewItem.Mon_Data.EntryItemId;
                        }
                        if (!timeData.Exists(match => match.startDate.Equals(st.startDate))) {
                            timeData.Add(st);
                        }
                    }
                }
            }
            if (this.isTuesdayChanged) {
                TimeEntryStoreStructure st = new TimeEntryStoreStructure();
                if (!string.IsNullOrEmpty(Tuesday_Text.Text)) {
                    st.startDate = this.weekRange.StartDate.AddDays(2).ToUniversalTime().ToString("o");
                    if (Double.TryParse(Tuesday_Text.Text, out st.timeSpent)) {
                        if (this.CurrentViewItem != null && this.CurrentViewItem.Tue_Data != null) {
                            st.ItemId = this.CurrentViewItem.Tue_Data.EntryItemId;
                        }
                        if (!timeData.Exists(match => match.startDate.Equals(st.startDate))) {
                            timeData.Add(st);
                        }
                    }
                }
            }
            if (this.isWednesdayChanged) {
                TimeEntryStoreStructure st = new TimeEntryStoreStructure();
                if (!string.IsNullOrEmpty(Wednesday_Text.Text)) {
                    st.startDate = this.weekRange.StartDate.AddDays(3).ToUniversalTime().ToString("o");
                    // Here the ID is read before parsing, unlike most days. The outcome is the
                    // same, because st is dropped when parsing fails.
                    if (this.CurrentViewItem != null && this.CurrentViewItem.Wed_Data != null) {
                        st.ItemId = this.CurrentViewItem.Wed_Data.EntryItemId;
                    }
                    if (Double.TryParse(Wednesday_Text.Text, out st.timeSpent)) {
                        if (!timeData.Exists(match => match.startDate.Equals(st.startDate))) {
                            timeData.Add(st);
                        }
                    }
                }
            }
            if (this.isThursdayChanged) {
                TimeEntryStoreStructure st = new TimeEntryStoreStructure();
                if (!string.IsNullOrEmpty(Thursday_Text.Text)) {
                    st.startDate = this.weekRange.StartDate.AddDays(4).ToUniversalTime().ToString("o");
                    if (Double.TryParse(Thursday_Text.Text, out st.timeSpent)) {
                        if (this.CurrentViewItem != null && this.CurrentViewItem.Thu_Data != null) {
                            st.ItemId = this.CurrentViewItem.Thu_Data.EntryItemId;
                        }
                        if (!timeData.Exists(match => match.startDate.Equals(st.startDate))) {
                            timeData.Add(st);
                        }
                    }
                }
            }
            if (this.isFridayChanged) {
                TimeEntryStoreStructure st = new TimeEntryStoreStructure();
                if (!string.IsNullOrEmpty(Friday_Text.Text)) {
                    st.startDate = this.weekRange.StartDate.AddDays(5).ToUniversalTime().ToString("o");
                    if (this.CurrentViewItem != null && this.CurrentViewItem.Fri_Data != null) {
                        st.ItemId = this.CurrentViewItem.Fri_Data.EntryItemId;
                    }
                    if (Double.TryParse(Friday_Text.Text, out st.timeSpent)) {
                        if (!timeData.Exists(match => match.startDate.Equals(st.startDate))) {
                            timeData.Add(st);
                        }
                    }
                }
            }
            if (this.isSatdayChanged) {
                TimeEntryStoreStructure st = new TimeEntryStoreStructure();
                if (!string.IsNullOrEmpty(Saturday_Text.Text)) {
                    st.startDate = this.weekRange.StartDate.AddDays(6).ToUniversalTime().ToString("o");
                    if (Double.TryParse(Saturday_Text.Text, out st.timeSpent)) {
                        if (this.CurrentViewItem != null && this.CurrentViewItem.Sat_Data != null) {
                            st.ItemId = this.CurrentViewItem.Sat_Data.EntryItemId;
                        }
                        if (!timeData.Exists(match => match.startDate.Equals(st.startDate))) {
                            timeData.Add(st);
                        }
                    }
                }
            }
            return timeData;
        }
        /// <summary>
        /// Builds the row that reflects the dialog's result. A new line gets a fresh row for the
        /// week, marked New, with the selected time code and no work item type or owner. An edit
        /// returns the very CurrentViewItem passed in, changed in place and marked Modified.
        /// </summary>
        internal com.ibm.team.workitem.ui.editors.widgets.TimeSheetViewEntryItem GetViewEntry() {
            TimeSheetViewEntryItem newItem = null;
            if (this.isNewTimeLine) {
                newItem = new TimeSheetViewEntryItem(this.weekRange);
                newItem.IsNewItem = ViewStatusTag.New;
                com.ibm.team.tpt.rest.items.UIItemDTO currentSelectedItem = TimeCodeCombo.SelectedItem as com.ibm.team.tpt.rest.items.UIItemDTO;
                newItem.TimeCode = currentSelectedItem.Label;
                newItem.WorkItemType = null;
                newItem.Owner = null;
            }
            else {
                newItem = this.CurrentViewItem;
                newItem.IsNewItem = ViewStatusTag.Modified;
            }
            // Day values come from the bound model, not the text boxes. Only flagged days
            // overwrite the row, and unflagged days keep what the row already held.
            if (this.DataContext is TimeEntryData) {
                TimeEntryData timeValues = this.DataContext as TimeEntryData;
                if (this.isSundayChanged) {
                    newItem.Sun_Time = timeValues.SunTime;
                }
                if (this.isMondayChanged) {
                    newItem.Mon_Time = timeValues.MonTime;
                }
                if (this.isTuesdayChanged) {
                    newItem.Tue_Time = timeValues.TueTime;
                }
                if (this.isWednesdayChanged) {
                    newItem.Wed_Time = timeValues.WedTime;
                }
                if (this.isThursdayChanged) {
                    newItem.Thu_Time = timeValues.ThrusTime;
                }
                if (this.isFridayChanged) {
                    newItem.Fri_Time = timeValues.FriTime;
                }
                if (this.isSatdayChanged) {
                    newItem.Sat_Time = timeValues.SatTime;
                }
                // The total sums all seven model values, flagged or not, and is stored as
                // current-culture text. For example, 8, 8 and 7.5 with zeros elsewhere give 23.5.
                newItem.WeekTotal_Time = timeValues.TotalWeekTime().ToString();
            }
            return newItem;
        }
        /// <summary>
        /// Runs on every day-box change and sets the button's state from the current text of all
        /// seven boxes.
        /// </summary>
        private void EnableActionButton() {
            this.ButtonPanel.EnableActionButton = this.IsDataValid();
        }
        /// <summary>
        /// Reads the raw box text through GetValue rather than the model. A blank Tuesday, "abc" or
        /// "25" each make the result false.
        /// </summary>
        private bool IsDataValid() {
            return TimeEntryData.IsValueInrange(this.GetValue(Sunday_Text.Text))
            && TimeEntryData.IsValueInrange(this.GetValue(Monday_Text.Text))
            && TimeEntryData.IsValueInrange(this.GetValue(Tuesday_Text.Text))
            && TimeEntryData.IsValueInrange(this.GetValue(Wednesday_Text.Text))
            && TimeEntryData.IsValueInrange(this.GetValue(Thursday_Text.Text))
            && TimeEntryData.IsValueInrange(this.GetValue(Friday_Text.Text))
            && TimeEntryData.IsValueInrange(this.GetValue(Saturday_Text.Text));
        }
        /// <summary>
        /// Parses with Double.TryParse. It returns -1 for empty or unparsable text, and -1 always
        /// fails IsValueInrange because it is below the minimum of 0.
        /// </summary>
        private double GetValue(string str) {
            Double returnValue;
            if (!string.IsNullOrEmpty(str)) {
                if (Double.TryParse(str, out returnValue)) {
                    return returnValue;
                }
            }
            return -1;
        }
        private void DisableActionButton() {
            this.ButtonPanel.EnableActionButton = false;
        }
    }
}
