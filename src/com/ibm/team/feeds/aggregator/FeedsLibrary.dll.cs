namespace com.ibm.team.feeds.aggregator {
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;using com.ibm.team.feeds.impl;using com.ibm.team.foundation.core.tracing;using com.ibm.team.feeds.model;

/// <summary>
/// Bins are keyed by item URL. Each URL holds a list with at most one bin per category, and empty
/// bins and empty URL lists are removed, so every stored bin holds at least one item.
/// </summary>
public class AggregatedNewsitemProvider {
	/**
	 * Base channel 
	 */
	private Channel fChannel;

	/**
	 * A dictionary representing the category group bins 
	 */
	private Dictionary<string, List<NewsitemAggregationBin>> fGenericAggBins;

	/**
	 * Default constructur - creates empty instance without target channel
	 */
	public AggregatedNewsitemProvider() {
	}

	/**
	 * Constructor which creates an instance with a target Channel
	 * @param channel the Channel for which the AggregatedNewsitemProvider should be created
	 */
	public AggregatedNewsitemProvider(Channel channel) {
		this.fChannel = channel;
	}

	/**
	 * Replaces the internal field "Channel fChannel" with the passed Channel instance 
	 * @param channel the Channel instance to be used internally
	 */
	public void SetInput(Channel channel) {
		fChannel = channel;
	}

	/**
	 * Clears the cache, mainly used in destructor functions. Does not clear internal attributes 
	 * 
	 */
	public void Dispose() {
		if (fGenericAggBins != null) {
			fGenericAggBins.Clear();
		}
	}

	/**
	 * Collects all known NewsitemAggregationBins 
	 * @return a NewsitemAggregationBin array populated with all known bins, with length of zero if no bins are available
	 */
	public NewsitemAggregationBin[] GetAllElements() {
		// The keys are enumerated read-only. Adding or removing items during this loop would
		// invalidate the enumeration.
		if (fGenericAggBins != null) {
			//get the set of all keys (urls)
			IEnumerable<string> keySet = fGenericAggBins.Keys;

			//prepare the list (to cth. the bins in)
			List<NewsitemAggregationBin> allBins = new List<NewsitemAggregationBin>(fGenericAggBins.Count);

			//push all bins to the list
			foreach (string url in keySet) {
				List<NewsitemAggregationBin> binList = fGenericAggBins[url];
				allBins.AddRange(binList);
			}

			//return the array
			return allBins.ToArray();
		}
		return new NewsitemAggregationBin[0];
	}

	/**
	 * Searches for the newsitem bin, which contains the passed url, category pair 
	 * @param url the url for which the bin should be searched
	 * @param category the category for which the bin should be searched
	 * @return the first NewsitemAggregationBin which contains the passed url, category pair, or null, if the 
	 * passed URL and Category are not contained in any NewsitemAggregationBin
	 */
	public NewsitemAggregationBin GetElementsFromUrlAndCategory(string url, string category) {
		if (fGenericAggBins != null) {
			return GetMatchingBin(url, category);
		}
		return null;
	}

	/**
	 * Adds a list of NewsItemWrapper instances to the NewsitemAggregationBins. The host NewsitemAggregationBin
	 * is chosen, based on the content of the NewsItemWrapper instances. 
	 * @param items the List of NewsItemWrapper instances which should be added
	 */
	public void AddNewsToBin(List<NewsItemWrapper> items) {
		if (fGenericAggBins == null) {
			fGenericAggBins = new Dictionary<string, List<NewsitemAggregationBin>>();
		}

		foreach (NewsItemWrapper item in items) {
			AddNewsToBin(item);
		}
	}

	/**
	 * Removes a list of NewsItemWrapper instances from the NewsitemAggregationBins. The NewsitemAggregationBins
	 * used to hold the NewsItemWrapper instances is chosen, based on the content of the NewsItemWrapper instances.
	 * @param items the List of NewsItemWrapper instances which should be removed
	 */
	public void RemoveNewsFromBin(List<NewsItemWrapper> items) {
		// The private single-item overload indexes the dictionary directly, so this null check
		// must stay ahead of it.
		if (fGenericAggBins == null)
			return;

		foreach (NewsItemWrapper item in items) {
			RemoveNewsFromBin(item);
		}
	}

	/**
	 * Checks if a given NewsitemAggregationBin instance is part of the internal list of NewsitemAggregationBins.
	 * The containment is evauluated, by determining the correct NewsitemAggregationBin (the host NewsitemAggregationBin
	 * may have changed, since the initial addition), and evaluating if the determined NewsitemAggregationBin 
	 * holds any items
	 * @param bin the NewsitemAggregationBin to check
	 * @return true if a non-empty bin matching the most recent item of the passed bin is known
	 */
	public bool ContainsBin(NewsitemAggregationBin bin) {
		if (fGenericAggBins != null && bin != null) {
			NewsItemWrapper wrapper = bin.GetMostRecent();
			if (wrapper != null) {
				string url = wrapper.Handle.getLink();
				// The bin is looked up again from the newest item's URL and category. The passed
				// instance itself is not compared, so an equivalent bin also counts.
				NewsitemAggregationBin tempElement = GetMatchingBin(wrapper);
				if (tempElement != null) {
					if (tempElement.GetSize() > 0) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The caller must have created the dictionary before this runs.
	/// </summary>
	private void AddNewsToBin(NewsItemWrapper item) {
		if (item == null)
			return;

		string url = item.Url;

		if (fGenericAggBins.ContainsKey(url)) {
			List<NewsitemAggregationBin> urlBins = fGenericAggBins[url];

			//initialize this variable, but initialized it to null, if no matching bin was found
			string category = item.Handle.getCategory();
			NewsitemAggregationBin binMatchingUrlCategory = null;
			foreach (NewsitemAggregationBin bin1 in urlBins) {
				if (bin1.Category.Equals(category)) {
					binMatchingUrlCategory = bin1;
					break;
				}
			}
			if (binMatchingUrlCategory == null) {
				binMatchingUrlCategory = new NewsitemAggregationBin();
				urlBins.Add(binMatchingUrlCategory);
			}

			// A bin that was empty, whether new or found empty, is flagged as having a new item
			// before its first add.
			if (binMatchingUrlCategory.GetSize() == 0) {
				binMatchingUrlCategory.HasNewItem = true;
			}
			binMatchingUrlCategory.Add(item);
		} else {
			// A first item for a URL creates both the URL entry and its category bin.
			List<NewsitemAggregationBin> newUrlBins = new List<NewsitemAggregationBin>(1);

			NewsitemAggregationBin newUrlCategoryBin = new NewsitemAggregationBin();
			newUrlCategoryBin.Add(item);
			newUrlCategoryBin.HasNewItem = true;
			newUrlBins.Add(newUrlCategoryBin);

			fGenericAggBins.Add(url, newUrlBins);
		}

	}

	private void RemoveNewsFromBin(NewsItemWrapper item) {
		string url = item.Url;
		NewsitemAggregationBin matchingBin = GetMatchingBin(item);

		if (matchingBin != null) {
			matchingBin.Remove(item);
			// Empty bins are removed, and then an empty URL entry is removed too, so
			// GetAllElements never returns an empty bin.
			if (matchingBin.GetSize() <= 0) {
				fGenericAggBins[url].Remove(matchingBin);
				if (fGenericAggBins[url].Count <= 0) {
					fGenericAggBins.Remove(url);
				}
			}
		}

	}

	/**
	 * Determines the NewsitemAggregationBin which matches a given NewsItemWrapper. This can be used to 
	 * carry out additions (which may not be executed, because the NewsitemAggregationBin matching the
	 * NewsItemWrapper is not in the underlying list of bins)
	 * @param wrapper the NewsItemWrapper which should be used to searched for a mathcing NewsitemAggregationBin
	 * @return the NewsitemAggregationBin which matches the NewsItemWrapper (i.e. has the same URL/Category)
	 */
	private NewsitemAggregationBin GetMatchingBin(NewsItemWrapper wrapper) {
		string url = wrapper.Url;
		string category = wrapper.Handle.getCategory();
		return GetMatchingBin(url, category);
	}

	/**
	 * Determines the NewsitemAggregationBin which matches a given URL/Category pair
	 * @param url the url of the searched NewsitemAggregationBin
	 * @param category the category of the searched NewsitemAggregationBin
	 * @return the NewsitemAggregationBin which has the same URL/Category, or null if there is none
	 */
	private NewsitemAggregationBin GetMatchingBin(string url, string category) {
		if (fGenericAggBins.ContainsKey(url)) {
			List<NewsitemAggregationBin> urlBins = fGenericAggBins[url];
			foreach (NewsitemAggregationBin countedBin in urlBins) {
				if (countedBin.Category.Equals(category)) {
					return countedBin;
				}
			}
		}
		return null;
	}

}
}

namespace com.ibm.team.feeds.aggregator {
using System;using com.ibm.team.foundation.core.tracing;using System.Diagnostics;using com.ibm.team.RTC.NET.diagnostic;using System.Collections.Generic;using System.Text;using com.ibm.team.foundation.ui.util;using com.ibm.team.feeds.resources;using com.ibm.team.feeds.model;using com.ibm.team.foundation.ui.labels;

public class HistoryBin 
{
	public const int HISTORY_ITEM_TODAY = 0;
	public const int HISTORY_ITEM_YESTERDAY = 1;
	public const int HISTORY_ITEM_EARLIER_THIS_WEEK = 2;
	public const int HISTORY_ITEM_LASTWEEK = 3;
	public const int HISTORY_ITEM_EARLIER_THIS_MONTH = 4;
	public const int HISTORY_ITEM_LASTMONTH = 5;
	public const int HISTORY_ITEM_EARLIER_THIS_YEAR = 6;
	public const int HISTORY_ITEM_LASTYEAR = 7;
	public const int HISTORY_ITEM_BEFORE_LASTYEAR = 8;
	public const int HISTORY_ITEM_UNKNOWN = 9;
	
	private static readonly DateTime NULL_DATE = new DateTime(0);
	
	/// <summary>
	/// There is one slot per HISTORY_ITEM_* constant. The array size of 10 must stay in step with
	/// the constants 0 to 9.
	/// </summary>
	private HistoryItem[] fHistoryItems = new HistoryItem[10];
	
	private List<object> fElements = new List<object>();
	private List<DateTime> fDates = new List<DateTime>();
			
	/// <summary>
	/// The order matters. init must create the ten bins before Fill adds to them, and items are
	/// sorted only after every element has been filed.
	/// </summary>
	public HistoryBin(object[] elements) {
		init();
		prepare(elements);
		Fill(fElements.ToArray(), fDates.ToArray());
		SortOnDate();
	}
	
	public HistoryBin(object[] elements, DateTime[] dates) {
		// On invalid input the constructor returns before init, so GetHistoryItems then returns
		// ten null slots. This constructor also does not sort.
		if (elements == null || dates == null || elements.Length != dates.Length) {
			RTCTrace.Msg(TraceLevel.Info, "HistoryBin: Elements and Dates arrays can not be null, and should be of same size");
			return;
		}
		init();
		foreach (object element in elements) {
			fElements.Add(element);
		}
		foreach (DateTime date in dates) {
			fDates.Add(date);
		}
		
		Fill(fElements.ToArray(), fDates.ToArray());
	}
	
	/// <summary>
	/// A null element is ignored. Only the new pair is passed to Fill, so earlier elements are not
	/// filed twice. The bucket is not sorted again.
	/// </summary>
	public void AddItem(object element, DateTime date) {
		if (element == null) {
			return;
		}
		fElements.Add(element);
		fDates.Add(date);
		object[] elements = new object[] { element };
		Fill(elements, new DateTime[] { date });
	}
	
	public HistoryItem[] GetHistoryItems() {
		return fHistoryItems;
	}
	
	/// <summary>
	/// An element that does not provide a date gets NULL_DATE and so ends up in the UNKNOWN bucket.
	/// </summary>
	private DateTime getDate(object element) {
		if (element is IDateProvider) {
			return ((IDateProvider)element).GetDate();
		}
		return NULL_DATE;
	}
	
	private void prepare(object[] elements) {
		for (int i = 0; i < elements.Length; i++) {
			object element = elements[i];
			DateTime elementDate = getDate(element);
			fElements.Add(element);
			fDates.Add(elementDate);
		}
	}
	
	private void init() {
		fHistoryItems[HISTORY_ITEM_TODAY] = new HistoryItem(HISTORY_ITEM_TODAY);
		fHistoryItems[HISTORY_ITEM_YESTERDAY] = new HistoryItem(HISTORY_ITEM_YESTERDAY);
		fHistoryItems[HISTORY_ITEM_EARLIER_THIS_WEEK] = new HistoryItem(HISTORY_ITEM_EARLIER_THIS_WEEK);
		fHistoryItems[HISTORY_ITEM_LASTWEEK] = new HistoryItem(HISTORY_ITEM_LASTWEEK);
		fHistoryItems[HISTORY_ITEM_EARLIER_THIS_MONTH] = new HistoryItem(HISTORY_ITEM_EARLIER_THIS_MONTH);
		fHistoryItems[HISTORY_ITEM_LASTMONTH] = new HistoryItem(HISTORY_ITEM_LASTMONTH);
		fHistoryItems[HISTORY_ITEM_EARLIER_THIS_YEAR] = new HistoryItem(HISTORY_ITEM_EARLIER_THIS_YEAR);
		fHistoryItems[HISTORY_ITEM_LASTYEAR] = new HistoryItem(HISTORY_ITEM_LASTYEAR);
		fHistoryItems[HISTORY_ITEM_BEFORE_LASTYEAR] = new HistoryItem(HISTORY_ITEM_BEFORE_LASTYEAR);
		fHistoryItems[HISTORY_ITEM_UNKNOWN] = new HistoryItem(HISTORY_ITEM_UNKNOWN);
	}
	
	/// <summary>
	/// Puts each element in exactly one of the ten buckets. Both arrays must be non-null and the
	/// same length, because element i is paired with dates[i]. Otherwise nothing is filed and only
	/// an Info trace is written.
	/// </summary>
	private void Fill(object[] obj, DateTime[] dates) {
		if (obj == null || dates == null || obj.Length != dates.Length) {
			RTCTrace.Msg(TraceLevel.Info, "HistoryBin / Fill: Elements and Dates arrays can not be null, and should be of same size");
			return;
		}
		// All boundaries come from the same Today value, so every element in one call is judged
		// against the same day, week, month and year starts.
		DateTime t0 = System.DateTime.Today;
		DateTime t1 = TimelineUtils.TrimToDay(t0.Ticks);
		// t2 is one day before the day start. For example, if t1 is 10 May 00:00, then t2 is 9 May
		// 00:00, and an item stamped 9 May 15:00 goes to YESTERDAY.
		DateTime t2 = t1.AddDays(-1.0);
		DateTime t3 = TimelineUtils.TrimToWeek(t0.Ticks);
		// t4 is seven days before the week start, so it marks the start of the previous week.
		DateTime t4 = t3.AddDays(-7.0);
		DateTime t5 = TimelineUtils.TrimToMonth(t0.Ticks);
		// AddMonths keeps the first-of-month shape, so 1 March becomes 1 February. Day counts
		// differ between months, which is why months are not subtracted as days.
		DateTime t6 = t5.AddMonths(-1);
		
		DateTime t7 = TimelineUtils.TrimToYear(t0.Ticks);
		DateTime t8 = t7.AddYears(-1);
		
		// Tests run from the newest boundary to the oldest, and each uses a strict greater-than. A
		// date exactly at a boundary therefore falls into the older bucket. For example, exactly
		// midnight today counts as YESTERDAY. Future dates pass the first test and land in TODAY.
		for (int i = 0; i < obj.Length; i++) {
			object element = obj[i];
			DateTime date = dates[i];
			// NULL_DATE (zero ticks) means no date was available from getDate. Such elements
			// always go to UNKNOWN and are never compared with the boundaries.
			if (date != NULL_DATE) {
				if (date.CompareTo(t1) > 0) {
					//today
					fHistoryItems[HISTORY_ITEM_TODAY].AddItem(element);
				} else if (date.CompareTo(t2) > 0) {
					fHistoryItems[HISTORY_ITEM_YESTERDAY].AddItem(element);
				} else if (date.CompareTo(t3) > 0) {
					fHistoryItems[HISTORY_ITEM_EARLIER_THIS_WEEK].AddItem(element);
				} else if (date.CompareTo(t4) > 0) {
					fHistoryItems[HISTORY_ITEM_LASTWEEK].AddItem(element);
				} else if (date.CompareTo(t5) > 0) {
					fHistoryItems[HISTORY_ITEM_EARLIER_THIS_MONTH].AddItem(element);
				} else if (date.CompareTo(t6) > 0) {
					fHistoryItems[HISTORY_ITEM_LASTMONTH].AddItem(element);
				} else if (date.CompareTo(t7) > 0) {
					fHistoryItems[HISTORY_ITEM_EARLIER_THIS_YEAR].AddItem(element);
				} else if (date.CompareTo(t8) > 0) {
					fHistoryItems[HISTORY_ITEM_LASTYEAR].AddItem(element);
				} else {
					fHistoryItems[HISTORY_ITEM_BEFORE_LASTYEAR].AddItem(element);
				}
			} else {
				fHistoryItems[HISTORY_ITEM_UNKNOWN].AddItem(element);
			}
		}
	}
	
	private void SortOnDate() {
		foreach (HistoryItem item in fHistoryItems) {
			item.Sort();
		}
	}

	public static string getReadableTimeDif(DateTime date) {
		return DateLabelProvider.GetDateLabel(date);
	}
	
	private static DateTime fgCalBase = DateTime.Today;
	private static DateTime fgCalActual = DateTime.Today;
	
	public static String formatDif(DateTime date, bool showAbsoluteDate, bool showRelativeDate) {
		StringBuilder result = new StringBuilder();
		// The base and the actual date are held in static fields that each call overwrites.
		fgCalBase = DateTime.Today;
		fgCalActual = date;
		DateTime baseWeek = TimelineUtils.TrimToWeek(fgCalBase.Ticks);
		DateTime dateWeek = TimelineUtils.TrimToWeek(fgCalActual.Ticks);
		
		int baseYearDay = fgCalBase.DayOfYear;
		int dateYearDay = fgCalActual.DayOfYear;
		int baseYear = fgCalBase.Year;
		int dateYear = fgCalActual.Year;
		
		// The branches are checked in this order, and the first match returns. Day-of-year values
		// are only compared inside the same calendar year. So 31 Dec against 1 Jan is never called
		// yesterday or tomorrow, and those cases fall through to the week checks.
		if (baseYearDay == dateYearDay && baseYear == dateYear) {
			//198081:Show both absolute date (if showRelativeDate is set) and relative date (as now if showAbsoluteDate is set)
			if (showAbsoluteDate) {
				result.Append(ShortDateFormat(date));
			}
			if (showAbsoluteDate && showRelativeDate) {
				result.Append(" ");
			}
			if (showRelativeDate) {
				//bugzilla131180
				result.Append(showAbsoluteDate ? "(" : "").Append(HistoryBin.getReadableTimeDif(date)).
					Append(showAbsoluteDate ? ")" : "");
			}
			return result.ToString();
		} else if (baseYearDay - dateYearDay == 1 && baseYear == dateYear) {
			//198081:Show both absolute date (if showRelativeDate is set) and relative date (as yesterday if showAbsoluteDate is set)
			if (showAbsoluteDate) {
				result.Append(ShortDateFormat(date));
			}
			if (showAbsoluteDate && showRelativeDate) {
				result.Append(" ");
			}
			if (showRelativeDate) {
			//bugzilla131180
			result.Append(showAbsoluteDate ? "(" : "").Append(FeedsLibraryResources.HistoryBin_YESTERDAY)
					.Append(showAbsoluteDate ? ")" : "");
			}
			return result.ToString();
		} else if (dateYearDay - baseYearDay == 1 && baseYear == dateYear) {
			//bugzilla131180
			if (showAbsoluteDate) {
				result.Append(MediumDateFormat(date));
			}
			if (showAbsoluteDate && showRelativeDate) {
				result.Append(" ");
			}
			if (showRelativeDate) {
			result.Append(showAbsoluteDate ? "(" : "").Append(FeedsLibraryResources.HistoryBin_TOMORROW)
					.Append(showAbsoluteDate ? ")" : "");
			}
			return result.ToString();
		} else if (baseWeek.DayOfYear == dateWeek.DayOfYear && baseWeek.Year == dateWeek.Year) {
			//198081:Show both absolute date (if showRelativeDate is set) and relative date
			if (showAbsoluteDate) {
				result.Append(MediumDateFormat(date));
			}
			if (showAbsoluteDate && showRelativeDate) {
				result.Append(" ");
			}
			if (showRelativeDate) {
			int days = dateYearDay - baseYearDay;
			String relative;
			// days * days == 1 holds for both +1 and -1. For example, -1 squared is 1, so the
			// singular "one day ago" text is used. Otherwise a count is formatted, negated for the
			// past, so -3 becomes 3.
			if (days * days == 1) {
				relative = (days > 0) ? FeedsLibraryResources.HistoryBin_IN_ONE_DAY : FeedsLibraryResources.HistoryBin_ONE_DAY_AGO;
			} else {
				relative = (days > 0) ? string.Format(FeedsLibraryResources.HistoryBin_IN_N_DAYS, days)
					: string.Format(FeedsLibraryResources.HistoryBin_N_DAYS_AGO, (days * -1));
			}
			//bugzilla131180
			result.Append(showAbsoluteDate ? "(" : "").Append(relative)
					.Append(showAbsoluteDate ? ")" : "");
			}
			return result.ToString();
		} else if (baseWeek.DayOfYear - dateWeek.DayOfYear == 7 && baseWeek.Year == dateWeek.Year) {
			//198081:Show both absolute date (if showRelativeDate is set) and relative date
			if (showAbsoluteDate) {
				result.Append(MediumDateFormat(date));
			}
			if (showAbsoluteDate && showRelativeDate) {
				result.Append(" ");
			}
			if (showRelativeDate) {
			//bugzilla131180
			result.Append(showAbsoluteDate ? "(" : "").Append(FeedsLibraryResources.HistoryBin_LAST_WEEK)
					.Append(showAbsoluteDate ? ")" : "");
			}
			return result.ToString();
		} else if (dateWeek.DayOfYear - baseWeek.DayOfYear == 7 && baseWeek.Year == dateWeek.Year) {
			//198081:Show both absolute date (if showRelativeDate is set) and relative date
			if (showAbsoluteDate) {
				result.Append(MediumDateFormat(date));
			}
			if (showAbsoluteDate && showRelativeDate) {
				result.Append(" ");
			}
			if (showRelativeDate) {
			//bugzilla131180
			result.Append(showAbsoluteDate ? "(" : "").Append(FeedsLibraryResources.HistoryBin_NEXT_WEEK)
					.Append(showAbsoluteDate ? ")" : "");
			}
			return result.ToString();
		} else if (baseYear == dateYear) {
			return result.Append(MediumDateFormat(date)).ToString();
		} else {
			return result.Append(MediumDateFormat(date)).ToString();
		}
	}
	
	private static string ShortDateFormat(DateTime date) {
		// "t" is the short time pattern of the current culture, so same-day and yesterday entries
		// show only a time.
		return String.Format("{0:t}", date);
	}
	
	private static string MediumDateFormat(DateTime date) {
		// "f" is the full date with short time in the current culture.
		return String.Format("{0:f}", date);
	}
}
}

namespace com.ibm.team.feeds.aggregator {
using System;using com.ibm.team.feeds.resources;using com.ibm.team.feeds.impl;using System.Collections.Generic;using com.ibm.team.feeds.model;

public class HistoryItem {
	private List<object> fMatchingItems = new List<object>();
	private int fType;
	public HistoryItem(int type) {
		fType = type;
	}
	
	public object[] GetItems() {
		return fMatchingItems.ToArray();
	}
	
	public int GetItemCount() {
		return fMatchingItems.Count;
	}
	
	public void AddItem(Object item) {
		fMatchingItems.Add(item);
	}

	public string GetName() {
		switch(fType) {
		case HistoryBin.HISTORY_ITEM_TODAY:
			return FeedsLibraryResources.HistoryItem_0;
		case HistoryBin.HISTORY_ITEM_YESTERDAY:
			return FeedsLibraryResources.HistoryItem_YESTERDAY;
		case HistoryBin.HISTORY_ITEM_EARLIER_THIS_WEEK:
			return FeedsLibraryResources.HistoryItem_EARLIER_THIS_WEEK;
		case HistoryBin.HISTORY_ITEM_LASTWEEK:
			return FeedsLibraryResources.HistoryItem_LAST_WEEK;
		case HistoryBin.HISTORY_ITEM_EARLIER_THIS_MONTH:
			return FeedsLibraryResources.HistoryItem_EARLIER_THIS_MONTH;
		case HistoryBin.HISTORY_ITEM_LASTMONTH:
			return FeedsLibraryResources.HistoryItem_LAST_MONTH;
		case HistoryBin.HISTORY_ITEM_EARLIER_THIS_YEAR:
			return FeedsLibraryResources.HistoryItem_EARLIER_THIS_YEAR;
		case HistoryBin.HISTORY_ITEM_LASTYEAR:
			return FeedsLibraryResources.HistoryItem_LAST_YEAR;
		case HistoryBin.HISTORY_ITEM_BEFORE_LASTYEAR:
			return FeedsLibraryResources.HistoryItem_BEFORE_LAST_YEAR;
		default:
			return FeedsLibraryResources.HistoryItem_UNKNOWN_DATE;
		}
	}
	
	public void Sort() {
		// Sorts newest first, because n2 is compared with n1. Any pair where either side lacks
		// IDateProvider compares as equal. List.Sort is not stable, so the order among such items
		// is not kept.
		fMatchingItems.Sort(delegate(object n1, object n2) {
			if (n1 is IDateProvider && n2 is IDateProvider) {
				return ((IDateProvider)n2).GetDate().CompareTo(((IDateProvider)n1).GetDate());
			}
			return 0;
		});
	}
}
}

namespace com.ibm.team.feeds.aggregator {
using System.Collections.Generic;using com.ibm.team.feeds.impl;using com.ibm.team.feeds.model;

public class NewsitemAggregationBin : IDateProvider {
	
	private List<NewsItemWrapper> fItems;
	private System.DateTime fLatestItemDate;
	private NewsItemWrapper fLatestItem;
	private bool isVisible = true;
	private bool hasNewItem = false;
	private string fCategory;
	
	public bool IsVisible {
		get { return isVisible; }
		set { isVisible = value; }
	}
	
	public bool HasNewItem {
		get { return hasNewItem; }
		set { hasNewItem = value; }
	}

	public string Category {
		get { return fCategory; }
		private set { fCategory = value; }
	}

	/** 
	 * Default constructor - no initial values 
	 */
	public NewsitemAggregationBin() {
		// A date of zero ticks means no dated item has been seen yet, so the first item with a
		// later date becomes the latest.
		fLatestItemDate = new System.DateTime(0L);
		fItems = new List<NewsItemWrapper>(5);
	}

	/**
	 * Adds an instance of NewsItemWrapper to the internal list
	 * @param item the NewsItemWrapper to be added
	 */
	public void Add(NewsItemWrapper item) {
		System.DateTime itemDate = GetDate(item);
		if (itemDate.CompareTo(fLatestItemDate) > 0) {
			//new item is more recent then previously known items
			fLatestItem = item;
			fLatestItemDate = itemDate;
		}
		// Adding the same item twice keeps one copy. The latest-item check above still runs for
		// it.
		if (fItems.Count == 0 || !fItems.Contains(item)) {
			fItems.Add(item);
		}
		// The bin takes its category from the first item that has one. Later items do not change
		// it.
		if (string.IsNullOrEmpty(fCategory)) {
			fCategory = item.Handle.getCategory();
		}
	}

	public bool containsUnread() {
		foreach(NewsItemWrapper ni in fItems) {
			if (!IsRead(ni)) {
				return true;
			}
		}
		return false;
	}
	
	public List<NewsItemWrapper> getAllItems() {
		// Returns a copy, so changes to the returned list do not affect the bin. GetItems returns
		// the live list instead.
		return new List<NewsItemWrapper>(fItems);
	}
    	
	/**
	 * Returns the List<NewsItemWrapper> instance of the NewsitemAggregationBin, which contains the NewsItemWrapper instances 
	 * that are held by the current bin. The returned List is mainly used in the NewsitemAggregationBin to enable other than the
	 * Add(NewsItemWrapper) base operation to be run on it
	 * @return the List<NewsItemWrapper> instance, that is internally used to hold all NewsItemWrapper instances
	 */
	public List<NewsItemWrapper> GetItems() {
		return fItems ?? new List<NewsItemWrapper>();
	}

	/**
	 * Returns the internal log member fLatestItemDate. This variable has type DateTime, i.e.
	 * a representation of a point in time. 
	 * @return the fLatestItemDate variable
	 */
	public System.DateTime GetLatestItemDate() {
		return fLatestItemDate;
	}
	
	/**
	 * Searches in the internal items of type NewsItemWrapper for the one, which has the Max(LastUpdateDate).
	 * The first NewsItemWrapper, which has the latest LastUpdateDate is returned. 
	 * But the NewsItemWrapper, which is extracted as being the most recent is set in the fLatestItemDate as 
	 * final state, irrespective to the result of the extraction.
	 * @return the NewsItemWrapper which has the latest LastUpdateDate and which was extracted as fLatestItem.
	 * If this NewsItemWrapper could be extracted, the NewsItemWrapper which has probably the lastest LastUpdateDate is
	 * returned, or null, if the internal item list contains zero instances of type NewsItemWrapper.
	 */
	public NewsItemWrapper GetMostRecent() {
		// The cached latest item is returned without scanning again.
		if (fLatestItem != null) {
			//query all items, compare (probably) cached latest item-date to the current one
			//if not already cached, query all items, determine the latest one and cache it (with its update date)
			return fLatestItem;
		}

		System.DateTime max = new System.DateTime(0);
		NewsItemWrapper maxItem = null;
		System.DateTime current;
		foreach (NewsItemWrapper item in fItems) {
			current = GetDate(item);
			if (current.CompareTo(max) > 0) {
				max = current;
				maxItem = item;
			}
		}
		fLatestItem = maxItem;
		fLatestItemDate = max;
		// If no item has a date after zero ticks, the cache stays null and the last item is
		// returned. A later call will scan again.
		if (maxItem == null && fItems.Count > 0) {
			maxItem = fItems[fItems.Count - 1];
		}
		return maxItem;
	}
	
	public int GetSize() {
		return fItems.Count;
	}
	
	public int IndexOf(NewsItemWrapper item) {
		return fItems.IndexOf(item);
	}
	
	/// <summary>
	/// Items are matched by Handle equality, not by reference, so a different wrapper for the same
	/// handle removes the stored one.
	/// </summary>
	public void Remove(NewsItemWrapper item) {
		NewsItemWrapper searchHit = null;
		foreach (NewsItemWrapper itemInList in fItems) {
			if (itemInList.Handle.equals(item.Handle)) {
				searchHit = itemInList;
				break;
			}
		}
		if (searchHit != null) {
			fItems.Remove(searchHit);
		}
		// When the removed item was the cached latest, the cache is cleared and the date is
		// recomputed by a new scan. When nothing matched and no latest item was cached, both
		// values are null, so this branch also runs.
		if (fLatestItem == searchHit) {
			fLatestItem = null;
			if (fItems.Count > 0) {
				fLatestItemDate = GetDate(GetMostRecent());
			}
		}
	}
	
	/**
	 * helper method, extracts the LastUpdateDate from a NewsItemWrapper instance
	 * @param obj the NewsItemWrapper instance to get the LastUpdateDate of
	 * @return the LastUpdateDate of a NewsItemWrapper instance
	 */
	private System.DateTime GetDate(NewsItemWrapper obj) {
		return obj.LastUpdateDate;
	}

	/// <summary>
	/// For IDateProvider sorting and bucketing, a bin is dated by its newest item.
	/// </summary>
	public System.DateTime GetDate() {
		return GetLatestItemDate();
	}

	private bool IsRead(NewsItemWrapper obj) {
		if (obj != null && obj.IsUnread == false) {
			return true;
		}
		return false;
	}
}
}

namespace com.ibm.team.feeds {
using com.ibm.team.feeds.model;

    public class ChannelEditEventArgs : System.EventArgs {
	private readonly Channel oldChannel;
	private readonly Channel newChannel;
	
	public ChannelEditEventArgs(Channel oldChannel, Channel newChannel) {
		this.oldChannel = oldChannel;
		this.newChannel = newChannel;
	}
	
	public Channel OldChannel {
		get { return oldChannel; }
	}

	public Channel NewChannel {
		get { return newChannel; }
	}
}
    
}

namespace com.ibm.team.feeds.notifications {

/**
	* Default implementation of the {@link INotificationsManager} instance to manage Notification rendering.
	* This implementation simply does nothing at startup.
	*/
	public class DefaultNotificationsManager : INotificationsManager {
		
		/// <summary>
		/// Nothing is set up here. Callers get no notifications from this manager.
		/// </summary>
		public void InitializeNotifications() {
			return;
		}
	}
}

namespace com.ibm.team.feeds {
using System.Collections.Generic;
using com.ibm.team.feeds.model;

public class ChannelEventArgs : System.EventArgs
{
	private bool store;
	
	private Channel fChannel;
	
	private HashSet<string> readItems;
	
	/// <summary>
	/// By default, store is false.
	/// </summary>
	public ChannelEventArgs(Channel channel) : this(channel, false)
	{
	}
	
	public ChannelEventArgs(Channel channel, bool store)
	{
		this.store = store;
		fChannel = channel;
		// ReadItems starts as an empty set, not null. Replacing it through the setter may change
		// that.
		this.readItems = new HashSet<string>();		
	}
	
	public Channel Channel
	{
		get { return fChannel; }
	}
	
	public bool Store
	{
		get { return store; }
	}

    /// <summary>
    /// this is public so that clients can set it.
    /// </summary>
	public HashSet<string> ReadItems
	{
		get { return readItems; }
		set { readItems = value; }
	}
}
}
