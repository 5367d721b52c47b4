/*
 * Holds the filters of a component query: an optional name filter, date range and owner list, plus
 * a sort flag. It follows the baseline criteria, but it filters on owners instead of creators and
 * names no component.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>The search criteria for a component.</summary>
	[DataContract(Name = "ComponentSearchCriteria", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentSearchCriteria : com.ibm.team.repository.dtos.Value
	{
		private NameFilter _optionalNameFilter;
		private DateRange _optionalDateRange;
		/// <summary>
		/// Owners are held as general auditable handles, so the array can hold any owner kind; a
		/// null array and an empty one serialize as different values.
		/// </summary>
		private com.ibm.team.repository.IAuditableHandle[] _optionalOwnerFilters;
		private bool _oldestFirst;

		[DataMember(Name = "optionalNameFilter", Order = 1)]
		public  NameFilter OptionalNameFilter
		{
			get
			{
				return _optionalNameFilter;
			}
			set
			{
				_optionalNameFilter = value;
			}
		}

		[DataMember(Name = "optionalDateRange", Order = 2)]
		public  DateRange OptionalDateRange
		{
			get
			{
				return _optionalDateRange;
			}
			set
			{
				_optionalDateRange = value;
			}
		}

		[DataMember(Name = "optionalOwnerFilters", Order = 3)]
		public  com.ibm.team.repository.IAuditableHandle[] OptionalOwnerFilters
		{
			get
			{
				return _optionalOwnerFilters;
			}
			set
			{
				_optionalOwnerFilters = value;
			}
		}

		[DataMember(Name = "oldestFirst", Order = 4)]
		public  bool OldestFirst
		{
			get
			{
				return _oldestFirst;
			}
			set
			{
				_oldestFirst = value;
			}
		}

	}
}
