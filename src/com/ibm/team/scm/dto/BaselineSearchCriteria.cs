/*
 * Bundles the filters of a baseline query into one serializable value: an optional name filter,
 * date range and creator list, plus the component and a sort-order flag. The class only stores
 * these values; matching happens wherever the criteria are consumed.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>The search criteria for a baseline.</summary>
	[DataContract(Name = "BaselineSearchCriteria", Namespace = "com.ibm.team.scm.dto")]
	public class BaselineSearchCriteria : com.ibm.team.repository.dtos.Value
	{
		private NameFilter _optionalNameFilter;
		private DateRange _optionalDateRange;
		private com.ibm.team.repository.IContributorHandle[] _optionalCreatedByFilters;
		private IComponentHandle _component;
		/// <summary>
		/// If never set this is false, and it is still written out because EmitDefaultValue is not
		/// turned off on the member.
		/// </summary>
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

		[DataMember(Name = "optionalCreatedByFilters", Order = 3)]
		public  com.ibm.team.repository.IContributorHandle[] OptionalCreatedByFilters
		{
			get
			{
				return _optionalCreatedByFilters;
			}
			set
			{
				_optionalCreatedByFilters = value;
			}
		}

		[DataMember(Name = "component", Order = 4)]
		public  IComponentHandle Component
		{
			get
			{
				return _component;
			}
			set
			{
				_component = value;
			}
		}

		[DataMember(Name = "oldestFirst", Order = 5)]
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
