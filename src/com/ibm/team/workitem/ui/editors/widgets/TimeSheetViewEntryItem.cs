namespace com.ibm.team.workitem.ui.editors.widgets
{
	using System;
	using System.Windows.Controls;

	using com.ibm.team.workitem.rest.dto;

	class TimeSheetViewEntryItem
	{
		/// <summary>
		/// Monday to Sunday range of week of the view (which one represents current week is decided by the respective view model)
		/// </summary>
		public WeekRange CorrespondingWeek { get; private set; }

		/// <summary>
		/// Ctor
		/// </summary>
		public TimeSheetViewEntryItem(WeekRange weekRange)
		{
			this.CorrespondingWeek = weekRange;
		}

		public ContributorDTO Owner { get; set; }

		public string TimeCode { get; set; }

		public string WorkItemType { get; set; }

		public string WeekTotal_Time { get; set; }

		public string Total_Time { get; set; }
		
		public double Sun_Time { get; set; }

		public TimeSheetDataItem Sun_Data { get; set; }

		public double Mon_Time { get; set; }

		public TimeSheetDataItem Mon_Data { get; set; }

		public double Tue_Time { get; set; }

		public TimeSheetDataItem Tue_Data { get; set; }

		public double Wed_Time { get; set; }

		public TimeSheetDataItem Wed_Data { get; set; }

		public double Thu_Time { get; set; }

		public TimeSheetDataItem Thu_Data { get; set; }

		public double Fri_Time { get; set; }

		public TimeSheetDataItem Fri_Data { get; set; }

		public double Sat_Time { get; set; }

		public TimeSheetDataItem Sat_Data { get; set; }


		/// <summary>
		/// Tag specifying if time sheet view entry is new, modified or existing
		/// </summary>
		public ViewStatusTag IsNewItem { get; set; }

		/// <summary>
		/// Utility method to create/refresh week view of time sheet entry item
		/// from underlying global grid object. 
		/// Note: Time is represented always in Hr
		/// </summary>
		public static void UpdateViewData(TimeSheetViewEntryItem entryItem, TimeSheetEntryDTO links)
		{
			// Each call builds a fresh day item from one entry, so a later entry for the same
			// weekday replaces the earlier one rather than adding to it.
			TimeSheetDataItem dataItem = new TimeSheetDataItem(links);
			dataItem.IsModified = false;

			// The slot is picked by weekday alone, not by checking the date against
			// CorrespondingWeek, so an entry from another week still lands in this row.
			switch (dataItem.EventDate.DayOfWeek)
			{
				case DayOfWeek.Sunday:
					entryItem.Sun_Data = dataItem;
					entryItem.Sun_Time = dataItem.TimeSpent;
					break;
				case DayOfWeek.Monday:
					entryItem.Mon_Data = dataItem;
					entryItem.Mon_Time = dataItem.TimeSpent;
					break;
				case DayOfWeek.Tuesday:
					entryItem.Tue_Data = dataItem;
					entryItem.Tue_Time = dataItem.TimeSpent;
					break;
				case DayOfWeek.Wednesday:
					entryItem.Wed_Data = dataItem;
					entryItem.Wed_Time = dataItem.TimeSpent;
					break;
				case DayOfWeek.Thursday:
					entryItem.Thu_Data = dataItem;
					entryItem.Thu_Time = dataItem.TimeSpent;
					break;
				case DayOfWeek.Friday:
					entryItem.Fri_Data = dataItem;
					entryItem.Fri_Time = dataItem.TimeSpent;
					break;
				case DayOfWeek.Saturday:
					entryItem.Sat_Data = dataItem;
					entryItem.Sat_Time = dataItem.TimeSpent;
					break;
			}

			// Row-level fields are taken from the last entry applied, so every entry grouped into
			// one row should share them.
			entryItem.TimeCode = links.TimeCode;
			entryItem.WorkItemType = links.WorkType;
			entryItem.Owner = links.Creator;
			// The total sums all seven day fields in hours, so days never filled contribute 0. For
			// example, 2.5 on Monday and 1.5 on Tuesday give "4".
			entryItem.WeekTotal_Time = (entryItem.Sun_Time + entryItem.Mon_Time + entryItem.Tue_Time + entryItem.Wed_Time + entryItem.Thu_Time + entryItem.Fri_Time + entryItem.Sat_Time).ToString();   
		}
	}
}
