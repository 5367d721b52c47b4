namespace com.ibm.team.workitem.ui.editors.widgets
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Globalization;

	using com.ibm.team.workitem.query.rest.dto;
	using com.ibm.team.workitem.ui.editors.presentation;
	using com.ibm.team.workitem.ui.editors.utils;
	using com.ibm.team.workitem.ui.resources;
	using com.ibm.team.workitem.ui.editors.tabcontrols;
	using com.ibm.team.workitem.ui.workitemhistory.events;

	/// <summary>
	/// Interaction logic for EditorTimeSpentWidget.xaml
	/// </summary>
	public partial class EditorTimeSpentWidget : UserControl, IWorkItemEditorWidget
	{
		/// <summary>
		/// Stored estimate value in ms
		/// </summary>
		double currentEstimateValue;

		/// <summary>
		/// Original time spent value in ms
		/// </summary>
		double timeSpentinMilliSeconds;

		/// <summary>
		/// Check if estimate is modified
		/// </summary>
		bool isEstimateModified;


		/// <summary>
		/// Ctor
		/// </summary>
		public EditorTimeSpentWidget()
		{
			InitializeComponent();

			IntializeComboOptions();

			// Initialize all default fields
			currentEstimateValue = 0;
			timeSpentinMilliSeconds = 0;
			isEstimateModified = false;
		}


		/// <summary>
		/// Subscribes to events 
		/// </summary>
		private void SubscribeToEvents()
		{
			this.TimeSpentTextBox.TextChanged += OnTimeSpentTextChanged;
			this.TimeUnitSelectorCombo.SelectionChanged += TimeUnitSelectorComboSelectionChanged;
			this.EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged += OnDependentEditorAttributePropertyValueChanged;
		}

		/// <summary>
		/// Unsubscribes to events
		/// </summary>
		private void UnSubscribeToEvents()
		{
			this.TimeSpentTextBox.TextChanged -= OnTimeSpentTextChanged;
			this.TimeUnitSelectorCombo.SelectionChanged -= TimeUnitSelectorComboSelectionChanged;
			// EditorTab can be null before the tab is assigned or during cleanup. The text box and
			// combo handlers are still detached in that case.
			if (this.EditorTab != null)
			{
				this.EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged -= OnDependentEditorAttributePropertyValueChanged;
			}
		}


		#region IWorkItemEditorWidget

		/// <summary>
		/// Editor tab of widget
		/// </summary>
		public IWorkItemEditorTab EditorTab { get; set; }

		/// <summary>
		///  Attribute Identifier
		/// </summary>
		public string AttributeIdentifier { get; set; }

		/// <summary>
		/// Widget identifier
		/// </summary>
		public string WidgetIdentifier { get; set; }

		/// <summary>
		/// Widget modified
		/// </summary>
		public bool IsModified { get; set; }

		/// <summary>
		/// Value already set
		/// </summary>
		public bool IsValueSet { get; set; }

		/// <summary>
		/// Label container for widget
		/// </summary>
		public TextBlock LabelContainer { get; set; }

		/// <summary>
		/// DetailsAttribute Control
		/// </summary>
		public DetailsAttribute ControlAttribute { get; set; }

		/// <summary>
		/// Message board for the widget
		/// </summary>
		public TextBlock MessageBoard { get; set; }

		/// <summary>
		/// Widget has a valid user input
		/// </summary>
		public bool HasValidValue
		{
			get
			{
				return !String.IsNullOrWhiteSpace(TimeSpentTextBox.Text);
			}
		}

		/// <summary>
		///  Widget has horizontal label orientation
		/// </summary>
		public bool IsLabelOrientationHorizontal()
		{
			return true;
		}

		/// <summary>
		///  Widget has a icon display
		/// </summary>
		public bool HasIconDisplay()
		{
			return false;
		}

		/// <summary>
		///  Update data context
		/// </summary>
		public void SetWidgetDataContext(object context)
		{
			// Since we are changing text box and changing validity numeric string, we 
			// need to unsubscribe to widget events, the lower levels code would 
			// accodingly toggle modified flag
			UnSubscribeToEvents();

			// Events are detached around these writes so that setting the text programmatically
			// does not fire TextChanged and mark the page dirty.
			TimeSpentTextBox.DataContext = new EstimateValidInput("0");
			TimeSpentTextBox.Text = "0";
			DisplayTextBox.Text = "0";

			// Do this at the last
			SubscribeToEvents();
		}

		/// <summary>
		///  Method to populate input context in the order of current value hooked from server
		/// </summary>
		public void SetWidgetCurrentValue(object context)
		{
			// Since we are changing text box and changing validity numeric string, we 
			// need to unsubscribe to widget events, the lower levels code would 
			// accodingly toggle modified flag
			UnSubscribeToEvents();

			UIItemDTO uiItemContext = context as UIItemDTO;
			IsValueSet = true;

			if (uiItemContext != null)
			{
				this.PopulateTimeSpentDisplayStrings(uiItemContext);

				// Might not be a good way to figure out (If more time spent has been spent than estimate, then also we have not unset the value)
				var nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, this.EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
				// The value is treated as unset when its label matches the attribute's configured
				// null value. An empty null label never matches.
				if (nullValue != null && !String.IsNullOrEmpty(nullValue.Label) && nullValue.Label == uiItemContext.Label)
				{
					IsValueSet = false;
				}
			}

			// First time we need no modification
			IsModified = false;
			isEstimateModified = false;
			
			// After a server value is loaded, the widget always returns to the read-only display.
			this.EditGrid.Visibility = System.Windows.Visibility.Collapsed;
			this.DisplayTextBox.Visibility = System.Windows.Visibility.Visible;
			
			// Do this at the last
			SubscribeToEvents();
		}

		/// <summary>
		/// Hook to set widget modified data
		/// </summary>
		public void SetWidgetModifiedValue(object context)
		{
			// Since we are changing text box and changing validity numeric string, we 
			// need to unsubscribe to widget events, the lower levels code would 
			// accodingly toggle modified flag
			UnSubscribeToEvents();
			
			UIItemDTO uiItemContext = context as UIItemDTO;
			IsValueSet = true;

			if (uiItemContext != null)
			{
				this.PopulateTimeSpentDisplayStrings(uiItemContext);
				this.IsModified = true;
				// A value pushed in from outside counts as a user change, so the page is marked
				// dirty even though events are detached.
				EditorTab.SetPageDirty(new EventArgs());

				// Might not be a good way to figure out (If more time spent has been spent than estimate, then also we have not unset the value)
				var nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, this.EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
				if (nullValue != null && !String.IsNullOrEmpty(nullValue.Label) && nullValue.Label == uiItemContext.Label)
				{
					IsValueSet = false;
				}
			}

			// Do this at the last
			SubscribeToEvents();
		}

		/// <summary>
		///  Method to update save data for widget
		/// </summary>
		public void UpdateSaveDataInEditorTab()
		{
			if (!IsModified)
			{
				return;
			}

			// The milliseconds value is recomputed from the text and unit first, because text
			// edits alone do not update it.
			UpdateDurationTimeStamp();

			if (!EditorTab.GetEditorData().IsProgressModeTimeSpent)
			{
				// Fetch original estimate value 
				if (!isEstimateModified)
				{
					// If the duration widget has not reported a change, the estimate is reread
					// from the editor data. A non-numeric or negative value keeps the previous
					// estimate.
					var tempEstimateValue = EditorTab.GetEditorData().GetworkItemAttributeValue("duration");
					double estimateValueTemp;
					UIItemDTO estimateValueTempDTO = tempEstimateValue as UIItemDTO;
					if (estimateValueTempDTO != null && double.TryParse(estimateValueTempDTO.Id, out estimateValueTemp) && estimateValueTemp >= 0)
					{
						this.currentEstimateValue = estimateValueTemp;
					}
				}

				// Prevent from saving negative time spent
				if (currentEstimateValue >= timeSpentinMilliSeconds)
				{
					// The saved value is the remaining time: estimate minus time spent. For
					// example, 36,000,000 - 9,000,000 = "27000000 ms". The invariant culture keeps
					// the decimal separator a dot.
					EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, (Math.Max(0, this.currentEstimateValue - timeSpentinMilliSeconds)).ToString(CultureInfo.InvariantCulture) + " ms");
					IsModified = false;
				}
			}
			else
			{
				// In this case we are in progress mode and directly save time spent in ms
				EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, this.timeSpentinMilliSeconds + " ms");
				IsModified = false;
			}
		}

		/// <summary>
		/// Cleanup the child controls
		/// </summary>
		public void CleanUp()
		{
			this.UnSubscribeToEvents();
		}

		/// <summary>
		/// Initialize combo options
		/// </summary>
		private void IntializeComboOptions()
		{
			this.HoursItem.Content = WorkItemUILibraryResources.EstimateDuration_Hours_String;
			this.HoursItem.Tag = DurationUtil.TimeUnitEnum.Hours;

			this.MinutesItem.Content = WorkItemUILibraryResources.EstimateDuration_Minutes_String;
			this.MinutesItem.Tag = DurationUtil.TimeUnitEnum.Minutes;

			this.SecondsItem.Content = WorkItemUILibraryResources.EstimateDuration_Seconds_String;
			this.SecondsItem.Tag = DurationUtil.TimeUnitEnum.Seconds;
		}

		private void PopulateTimeSpentDisplayStrings(UIItemDTO context)
		{
			DisplayTextBox.Text = string.Empty;
			// Hours is the default unit. SetEditableDurationValue overrides it only when there is
			// a non-zero hours, minutes or seconds part.
			this.TimeUnitSelectorCombo.SelectedItem = this.HoursItem;

			if (context == null)
			{
				return;
			}

			// Derive time spent from estimate and remaining value when not in progress tracking mode
			if (!EditorTab.GetEditorData().IsProgressModeTimeSpent)
			{
				// Fetch estimate stored value 
				var estimateValue = EditorTab.GetEditorData().GetworkItemAttributeValue("duration");
				
				UIItemDTO estimateValue1 = estimateValue as UIItemDTO;
				if (null != estimateValue1)
				{
					// Fetch stored time spent value 
					string timeSpentId = string.IsNullOrEmpty(context.Id) || context.Id.Equals("-1") ? "0" : context.Id;
					double durationValue;
					double timeSpentValue;
					if (double.TryParse(estimateValue1.Id, out durationValue) && double.TryParse(timeSpentId, out timeSpentValue) 
						&& durationValue >= 0 && timeSpentValue >= 0)
					{
						// Estimate is always > remaining time spent
						this.timeSpentinMilliSeconds = durationValue - timeSpentValue;
					}
				}
				
			}
			else
			{
				// Directly fetch value from hooked context value
				string timeSpentId = string.IsNullOrEmpty(context.Id) || context.Id.Equals("-1") ? "0" : context.Id;
				double timeSpentValueInProgressMode;
				if (double.TryParse(timeSpentId, out timeSpentValueInProgressMode))
				{
					this.timeSpentinMilliSeconds = timeSpentValueInProgressMode; 
				}
			}

			var timeSpan = TimeSpan.FromMilliseconds(this.timeSpentinMilliSeconds);
			SetEditableDurationValue(timeSpan);

			// Compute estimate string
			string displayDurationString = DurationUtil.ConstructDurationDisplayString(timeSpan);
			DisplayTextBox.Text = displayDurationString;
		}

		/// <summary>
		/// Construct an editable estimate value
		/// </summary>
		private void SetEditableDurationValue(TimeSpan timeSpan)
		{
			// This checks the component parts, not the totals. So 1 day exactly (Hours = 0) or zero
			// falls through to the last branch and shows total hours, and 90 minutes shows as 1.5
			// hours.
			if (timeSpan.Hours > 0)
			{
				TimeSpentTextBox.Text = Math.Round(timeSpan.TotalHours, 2, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);
				TimeUnitSelectorCombo.SelectedItem = HoursItem;
			}
			else if (timeSpan.Minutes > 0)
			{
				TimeSpentTextBox.Text = Math.Round(timeSpan.TotalMinutes, 2, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);
				TimeUnitSelectorCombo.SelectedItem = MinutesItem;
			}
			else if (timeSpan.Seconds > 0)
			{
				TimeSpentTextBox.Text = Math.Round(timeSpan.TotalSeconds, 2, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);
				TimeUnitSelectorCombo.SelectedItem = SecondsItem;
			}
			else
			{
				TimeSpentTextBox.Text = Math.Round(timeSpan.TotalHours, 2, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);
				TimeUnitSelectorCombo.SelectedItem = HoursItem;
			}
		}

		#endregion // IWorkItemEditorWidget

		#region Event handlers

		/// <summary>
		/// Handles text change event for time spent widget
		/// </summary>
		private void OnTimeSpentTextChanged(object sender, TextChangedEventArgs e)
		{
			if (EditorTab != null)
			{
				IsModified = true;
				EditorTab.SetPageDirty(e);
			}
		}

		/// <summary>
		/// Event handler switch to display mode
		/// </summary>
		private void OnLostFocusOfEditableMode(object sender, System.Windows.RoutedEventArgs e)
		{
			// Don't change over mode when focus if the text box or unit selection combo are selected
			if (!this.TimeSpentTextBox.IsFocused && !this.TimeUnitSelectorCombo.IsKeyboardFocusWithin)
			{
				UpdateDurationTimeStamp();
				RepaintDisplayString();

				// Toggle visibility settings
				EditGrid.Visibility = Visibility.Collapsed;
				DisplayTextBox.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		///  Lost focus event of time unit selector combo
		/// </summary>
		private void OnLostFocusofTimeUnitSelectorCombo(object sender, System.Windows.RoutedEventArgs e)
		{
			if (!this.DisplayTextBox.IsFocused && !this.TimeUnitSelectorCombo.IsKeyboardFocusWithin)
			{
				// Sending focus to the display box starts the mode switch: the edit text box then
				// loses focus and its handler returns to display mode.
				DisplayTextBox.Focus();
			}
		}

		/// <summary>
		/// Time unit selection changed 
		/// </summary>
		private void TimeUnitSelectorComboSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Detaching here keeps the programmatic text rewrite from setting IsModified.
			UnSubscribeToEvents();
			var timeSpan = TimeSpan.FromMilliseconds(this.timeSpentinMilliSeconds);
			// The text is converted to the new unit only while no edit is pending. After a text
			// edit, switching units keeps the typed number, which is then read in the new unit.
			if (this.TimeUnitSelectorCombo.SelectedItem != null && !IsModified)
			{
				var timeUnit = ((ComboBoxItem)this.TimeUnitSelectorCombo.SelectedItem).Tag is DurationUtil.TimeUnitEnum ? (DurationUtil.TimeUnitEnum)((ComboBoxItem)this.TimeUnitSelectorCombo.SelectedItem).Tag : DurationUtil.TimeUnitEnum.Minutes;
				this.TimeSpentTextBox.Text = DurationUtil.ConvertedDurationValuesByTimeUnits(timeSpan, timeUnit);
			}
			SubscribeToEvents();
		}

		/// <summary>
		/// Handles got focus on display textbox, switching to edit mode
		/// </summary>
		private void DisplayTextBox_OnGotFocus(object sender, RoutedEventArgs e)
		{
			// Focusing the read-only box swaps in the editor and moves focus into the text box, so
			// that box's LostFocus drives the switch back.
			DisplayTextBox.Visibility = System.Windows.Visibility.Collapsed;
			EditGrid.Visibility = Visibility.Visible;
			TimeSpentTextBox.Focus();
		}

		#endregion // Event handlers

		/// <summary>
		///  Repaint display string when its toggled to display mode
		/// </summary>
		private void RepaintDisplayString()
		{
			// Negative values are not painted, so the previous display text stays.
			if (timeSpentinMilliSeconds >= 0)
			{
				DisplayTextBox.Text = DurationUtil.ConstructDurationDisplayString(TimeSpan.FromMilliseconds(timeSpentinMilliSeconds));
			}
		}

		/// <summary>
		///  Re-calculate time spent value in milliseconds before saving
		/// </summary>
		private void UpdateDurationTimeStamp()
		{
			// Fetch textbox data
			string text = TimeSpentTextBox.Text;
			// Empty text means zero. If no unit is selected, or the text is not a number, the
			// previous milliseconds value is kept.
			if (string.IsNullOrEmpty(text))
			{
				timeSpentinMilliSeconds = 0;
				return;
			}

			if (TimeUnitSelectorCombo.SelectedItem == null)
			{
				return;
			}

			double timeSpan;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out timeSpan) || double.TryParse(text, out timeSpan))
			{
				var compboxtag = ((ComboBoxItem) TimeUnitSelectorCombo.SelectedItem).Tag;
				// A unit tag that is not a TimeUnitEnum is read as minutes.
				DurationUtil.TimeUnitEnum timeUnit = compboxtag is DurationUtil.TimeUnitEnum ? (DurationUtil.TimeUnitEnum)((ComboBoxItem)TimeUnitSelectorCombo.SelectedItem).Tag : DurationUtil.TimeUnitEnum.Minutes;
				switch (timeUnit)
				{
					case DurationUtil.TimeUnitEnum.Hours:
						timeSpentinMilliSeconds = TimeSpan.FromHours(timeSpan).TotalMilliseconds;
						break;
					case DurationUtil.TimeUnitEnum.Minutes:
						timeSpentinMilliSeconds = TimeSpan.FromMinutes(timeSpan).TotalMilliseconds;
						break;
					case DurationUtil.TimeUnitEnum.Seconds:
						timeSpentinMilliSeconds = TimeSpan.FromSeconds(timeSpan).TotalMilliseconds;
						break;
				}
			}
		}

		/// <summary>
		/// Event handler for property changed from other widgets
		/// </summary>
		private void OnDependentEditorAttributePropertyValueChanged(object sender, EventArgs e)
		{
			// We are listening to always for duration attribute only (calculate estimate values on fly)
			WorkItemAttributePropertyChangedEventArgs changedData = e as WorkItemAttributePropertyChangedEventArgs;
			if ((null == changedData) || string.IsNullOrEmpty(changedData.PropertyAttributeId))
			{
				return;
			}

			// Only duration changes on this same work item are tracked, so that the remaining time
			// is computed against the latest estimate.
			if (changedData.WorkItemItemId.Equals(EditorTab.GetEditorData().ItemId) && changedData.PropertyAttributeId.Equals("duration"))
			{
				isEstimateModified = true;
				if (string.IsNullOrEmpty(changedData.PropertyAttributeValue))
				{
					this.currentEstimateValue = 0;
				}
				else
				{
					// If parsing fails, TryParse sets the estimate to 0.
					double.TryParse(changedData.PropertyAttributeValue, out this.currentEstimateValue);
				}
			}
		}
	}
}
