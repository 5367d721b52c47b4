/*
 * Holds one week of hours as a bindable model, one double per day from Sunday to Saturday. Every
 * setter stores the value and raises PropertyChanged with the property's name, even when the value
 * is unchanged. The model starts at all zeros or copies the day times of an existing timesheet
 * row. It offers a weekly sum and a check that each day lies between 0 and 24 hours inclusive.
 */
namespace com.ibm.team.workitem.ui.dialogs.timeentrydialog
{
	using System;
	using System.ComponentModel;
	using com.ibm.team.workitem.ui.editors.widgets;

	class TimeEntryData : INotifyPropertyChanged
	{
		/// <summary>
		/// These are the inclusive limits for one day's hours, shared with the dialog through the
		/// static IsValueInrange.
		/// </summary>
		static double MIN = 0, MAX = 24;
		double _sunTime;
		double _monTime;
		double _tueTime;
		double _wedTime;
		double _thrusTime;
		double _friTime;
		double _satTime;
		public TimeEntryData()
		{
			SunTime = 0;
			MonTime = 0;
			TueTime = 0;
			WedTime = 0;
			ThrusTime = 0;
			FriTime = 0;
			SatTime = 0;
		}
		/// <summary>
		/// Copies the seven day times of an existing row; a null row throws when its first time is
		/// read.
		/// </summary>
		public TimeEntryData(TimeSheetViewEntryItem rowItem)
		{
			SunTime = rowItem.Sun_Time;
			MonTime = rowItem.Mon_Time;
			TueTime = rowItem.Tue_Time;
			WedTime = rowItem.Wed_Time;
			ThrusTime = rowItem.Thu_Time;
			FriTime = rowItem.Fri_Time;
			SatTime = rowItem.Sat_Time;
		}

		public double SunTime
		{
			get
			{
				return this._sunTime;
			}
			set
			{
				this._sunTime = value;
				this.OnPropertyChanged("SunTime");
			}
		}
		public double MonTime
		{
			get
			{
				return this._monTime;
			}
			set
			{
				this._monTime = value;
				this.OnPropertyChanged("MonTime");
			}
		}
		public double TueTime
		{
			get
			{
				return this._tueTime;
			}
			set
			{
				this._tueTime = value;
				this.OnPropertyChanged("TueTime");
			}
		}
		public double WedTime
		{
			get { return this._wedTime; }
			set
			{
				this._wedTime = value;
				this.OnPropertyChanged("WedTime");
			}
		}
		public double ThrusTime
		{
			get
			{
				return this._thrusTime;
			}
			set
			{
				this._thrusTime = value;
				this.OnPropertyChanged("ThrusTime");
			}
		}
		public double FriTime
		{
			get
			{
				return this._friTime;
			}
			set
			{
				this._friTime = value;
				this.OnPropertyChanged("FriTime");
			}
		}
		public double SatTime
		{
			get
			{
				return this._satTime;
			}
			set
			{
				this._satTime = value;
				this.OnPropertyChanged("SatTime");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(String name)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}
		/// <summary>
		/// Plain sum with no range check: 8 hours on five weekdays and 0 at the weekend gives 40.
		/// </summary>
		public double TotalWeekTime()
		{
			return SunTime + MonTime + TueTime + WedTime + ThrusTime + FriTime + SatTime;
		}
		public bool IsDataValid()
		{
			return IsValueInrange(SunTime)
			&& IsValueInrange(MonTime)
			&& IsValueInrange(TueTime)
			&& IsValueInrange(WedTime)
			&& IsValueInrange(ThrusTime)
			&& IsValueInrange(FriTime)
			&& IsValueInrange(SatTime);
		}
		/// <summary>
		/// Both bounds are inclusive, so 0 and 24 pass while 24.5 and -1 fail. NaN also fails
		/// because every comparison with NaN is false.
		/// </summary>
		public static bool IsValueInrange(double value)
		{
			return value >= MIN && value <= MAX;
		}
	}
}
