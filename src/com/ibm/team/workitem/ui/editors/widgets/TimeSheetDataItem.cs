namespace com.ibm.team.workitem.ui.editors.widgets
{
	using System;
	using System.Globalization;
	using System.Windows;

	using com.ibm.team.workitem.rest.dto;
	using com.ibm.team.workitem.ui.utils;

	/// <summary>
	/// This class holds a single item of the grid
	/// </summary>
	class TimeSheetDataItem
	{
		/// <summary>
		/// Item's Guid
		/// </summary>
		public string EntryItemId { get; private set; }

		/// <summary>
		/// Each time entry has a unique code.
		/// </summary>
		public string TimeCode { get; private set; }

		/// <summary>
		/// Type of work like development, Issue etc.(If the work is associated with another item)
		/// </summary>
		public string WorkItemType { get; private set; }

		/// <summary>
		/// The user who is the owner of this time sheet entry
		/// </summary>
		public ContributorDTO Owner { get; private set; }

		/// <summary>
		/// Date of the entry (Date of work)
		/// </summary>
		public DateTime EventDate { get; set; }

		/// <summary>
		/// Time entry specified in hours
		/// </summary>
		public double TimeSpent { get; set; }

		/// <summary>
		/// Is item modified by user, used for performance of saving only modified data
		/// </summary>
		public bool IsModified { get; set; }

		/// <summary>
		/// Ctor
		/// </summary>
		public TimeSheetDataItem(TimeSheetEntryDTO links)
		{
			this.EntryItemId = links.ItemId;
			this.TimeCode = links.TimeCode;
			this.WorkItemType = links.WorkType;
			this.Owner = links.Creator;

			// Represent everything in Hours (double type for better representation)
			this.TimeSpent = links.TimeSpent / (3600.0 * 1000);

			DateTime eventDate;
			string dateString = links.StartDate;
			// The date is parsed with the current culture and converted to UTC, so the weekday
			// used for grouping follows the UTC date, not the local one.
			if (DateTime.TryParse(dateString, 
										CultureInfo.CurrentCulture, 
										DateTimeStyles.AdjustToUniversal, 
										out eventDate))
			{
				this.EventDate = eventDate;
			}
			else
			{
				// An unparseable date falls back to DateTime.MinValue, which is a Monday, so such
				// entries go into the Monday slot.
				this.EventDate = new DateTime();
			}
		}
	}
}
