namespace com.ibm.team.workitem.ui.editors.widgets
{
	using System;

	public class WeekRange
	{
		/// <summary>
		/// Gets date of week start
		/// </summary>
		public DateTime StartDate { get; private set; }

		/// <summary>
		/// Gets date of week end
		/// </summary>
		public DateTime EndDate { get; private set; }


		/// <summary>
		/// Ctor
		/// </summary>
		public WeekRange(DateTime currentDate)
		{
			// DayOfWeek numbers Sunday as 0, so subtracting it lands on the preceding Sunday. For
			// example, Wednesday (3) minus 3 days gives Sunday.
			int currentDayOfWeek = (int)currentDate.DayOfWeek;
			DateTime startDate = currentDate.Subtract(TimeSpan.FromDays(currentDayOfWeek));
			// The time of day is dropped and the kind is forced to UTC without converting the
			// clock value.
			this.StartDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0, DateTimeKind.Utc);

			// Increment date by 6 to get end date
			startDate = this.StartDate.AddDays(6);
			this.EndDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0, DateTimeKind.Utc);
		}
	}
}
