namespace com.ibm.team.workitem.ui.dialogs.timeentrydialog
{
	/// <summary>
	/// One changed day of the time entry dialog, as it is saved: the day, the hours spent on it,
	/// and the item id of the time sheet entry it updates (null for a new entry).
	/// </summary>
	class TimeEntryStoreStructure
	{
		/// <summary>
		/// The start of the day in UTC, in round-trip form.
		/// </summary>
		public string startDate;

		/// <summary>
		/// Hours spent on the day.
		/// </summary>
		public double timeSpent;

		public string ItemId { get; set; }
	}
}
