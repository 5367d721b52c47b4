/*
 * Lets the user enter or edit an approval's type, name and due date, and reports back only what
 * applies. The constructor fills the type combo, the name box and the read-only due-date box
 * before attaching the combo and name handlers, so the initial values mark nothing as changed.
 * Each handler then stores the chosen value and sets a per-field changed flag. The due date
 * changes through a calendar popup or a clear image. GetResult returns all three values for a new
 * approval, or only the flagged ones for an edit.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.workitem.ui.editors.data;
using com.ibm.team.workitem.ui.dialogs.datetimepicker;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.workitem.ui.dialogs.approvalinputdialog
{
	/// <summary>
	/// Interaction logic for ApprovalInputDialog.xaml
	/// </summary>
	public partial class ApprovalInputDialog : RTCDialog
	{

        /// <summary>
        /// This is static, so all instances share it; each constructor replaces it with the types
        /// passed in.
        /// </summary>
        public static List<ApprovalType> ApprovalComboInput = new List<ApprovalType>();
        private readonly bool isNewApproval;
        private bool isApprovalTypeChanged;
        private bool isApprovalNameChanged;
        private bool isApprovalNameKeyedIn;
        private bool isApprovalDueDateChanged;
        
        private ApprovalType selectedType;
        private string selectedName;
        private string selectedDate;
        private DateTime selectedDateTime;

        public ApprovalInputDialog(string dialogTitle, List<ApprovalType> types, ApprovalType currentType, string name,  
                                    string dueDate, bool isNew)
        {
            InitializeComponent();
            this.Title = dialogTitle;
            ApprovalComboInput = types;
            if(isNew)
            {
                // A new approval falls back to the first type when none is given, so the list must
                // then be non-empty; for an edit the type may stay null.
                selectedType = currentType ?? types[0];
            }
            else
            {
                selectedType = currentType;
            }

            approvalTypeSelection_Combo.ItemsSource = ApprovalComboInput;
            if (currentType != null)
            {
                approvalTypeSelection_Combo.SelectedItem = currentType;
            }
            
            if (isNew)
            {
                // An empty name on a new approval defaults to the selected type's label.
                // selectedName is assigned here because the TextChanged handler is not attached
                // yet.
                approvalSubject_Text.Text = string.IsNullOrEmpty(name) ? selectedType.Label : name;
                selectedName = approvalSubject_Text.Text;
                EnableActionButton();
            }
            else
            {
                approvalSubject_Text.Text = name;
            }

            // The box is cleared first, so a due date that does not parse leaves it empty.
            approvalDueDate_Text.Text = string.Empty;
            SetCurrentDate(dueDate);
            
            ButtonPanel.SetActionHandler(this);
            isNewApproval = isNew;
            
            approvalTypeSelection_Combo.SelectionChanged += approvalTypeSelection_Combo_SelectionChanged;
            approvalSubject_Text.TextChanged += approvalSubject_Text_TextChanged;
            approvalSubject_Text.PreviewTextInput += approvalSubject_Text_PreviewTextInput;
            if (!isNew)
            {
                EnableActionButton();
            }
            approvalDueDate_Text.IsReadOnly = true;
        }

        private void approvalSubject_Text_PreviewTextInput(object sender, TextCompositionEventArgs e)
        { 
            // Set as soon as the user types, so later type changes stop overwriting the name with
            // the type label.
            isApprovalNameKeyedIn = true;
        }

        private void approvalTypeSelection_Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            selectedType = (approvalTypeSelection_Combo.SelectedItem as ApprovalType);
            if (selectedType != null && !isApprovalNameKeyedIn)
            {
                // Setting Text raises TextChanged, which stores the label as selectedName and sets
                // isApprovalNameChanged.
                approvalSubject_Text.Text = selectedType.Label;  
            }
            isApprovalTypeChanged = true;
        }

        private void approvalDueDateSelection_Image_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The popup opens on selectedDateTime; if it is cancelled, every date field and flag
            // stays as it was.
            var calenderPopup = new DateTimeWindow(selectedDateTime, true);
            calenderPopup.ShowModalDialog();
            if (!calenderPopup.IsOkSelected)
            {
                return;
            }
            approvalDueDate_Text.Text = calenderPopup.DisplayDate;
            selectedDateTime = calenderPopup.SelectedDate;
            // GetResult returns this display string as the due date, not the DateTime.
            selectedDate = calenderPopup.DisplayDate;
            isApprovalDueDateChanged = true;
        }
          
        private void approvalDueDateSelection_OnClearImageClick(object sender, MouseButtonEventArgs e)
        { 
            approvalDueDate_Text.Text = string.Empty;
            // Clearing resets the popup's starting date to now and reports the empty due date as a
            // change.
            selectedDateTime = DateTime.Now;
            selectedDate = string.Empty;
            isApprovalDueDateChanged = true;   
        }
           
		private void approvalSubject_Text_TextChanged(object sender, TextChangedEventArgs e)
		{
            var textBox = (TextBox)sender;

            string text = textBox.Text;
            // An empty name disables the action and keeps the previous selectedName.
            if (!String.IsNullOrEmpty(text))
            {
                selectedName = text;
                EnableActionButton();
                isApprovalNameChanged = true;
            }
            else
            {
                DisableActionButton();
            }
		}

        private void SetCurrentDate(string dateString)
        {
            selectedDateTime = DateTime.Now;
            if (string.IsNullOrEmpty(dateString))
            {
                return;    
            }
            
            // TryParse writes selectedDateTime even on failure, setting it to DateTime's default
            // instead of keeping Now; the popup later opens from that value.
            if (DateTime.TryParse(dateString, out selectedDateTime))
            {
                approvalDueDate_Text.Text = string.Format("{0} {1}", selectedDateTime.ToShortDateString(),
                selectedDateTime.ToShortTimeString());
            }
        }

        private void EnableActionButton()
        {
            ButtonPanel.EnableActionButton = true;
        }

        private void DisableActionButton()
        {
            ButtonPanel.EnableActionButton = false;
        }

        internal Dictionary<string,string> GetResult()
        { 
            var result = new Dictionary<string, string>();
            if (isNewApproval)
            {
                // A new approval reports all three keys; dueDate is null if no date was ever
                // picked or cleared, because the constructor never sets selectedDate.
                result.Add("type", selectedType.TypeId);
                result.Add("name", selectedName);
                result.Add("dueDate", selectedDate);
                return result;
            }
            // For an edit, only keys whose flag was set appear, so an untouched dialog returns an
            // empty dictionary.
            if (isApprovalTypeChanged)
            {
                result.Add("type", selectedType.TypeId);
            }

            if (isApprovalNameChanged)
            {
                result.Add("name", selectedName);
            }
            if (isApprovalDueDateChanged)
            {
                result.Add("dueDate", selectedDate);
            }
            return result;
        }

        public ApprovalType SelectedType
        {
            get { return selectedType; }
        }
		public string SelectedName
		{
            get { return selectedName; }
		}
	}
}
