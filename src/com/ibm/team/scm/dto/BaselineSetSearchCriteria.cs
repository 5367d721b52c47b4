/*
 * Holds the filters of a snapshot query for serialization: optional name, date range, process
 * area, workspace and contained-baseline filters, plus a flag for sort order. Each member is an
 * independent holder, and the class runs no checks across them.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>The search criteria for a baseline set (snapshot).</summary>
	[DataContract(Name = "BaselineSetSearchCriteria", Namespace = "com.ibm.team.scm.dto")]
	public class BaselineSetSearchCriteria : com.ibm.team.repository.dtos.Value
	{
		private NameFilter _optionalNameFilter;
		private DateRange _optionalDateRange;
		/// <summary>
		/// Typed as the general auditable handle rather than a narrower interface, so any auditable
		/// handle can be assigned here.
		/// </summary>
		private com.ibm.team.repository.IAuditableHandle _optionalProcessArea;
		private IWorkspaceHandle _optionalWorkspace;
		private bool _oldestFirst;
		/// <summary>
		/// Unlike the handle arrays in the other criteria types, this array holds full Baseline
		/// objects, which are serialized in full whenever the criteria are sent.
		/// </summary>
		private Baseline[] _optionalContainsBaseline;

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

		[DataMember(Name = "optionalProcessArea", Order = 3)]
		public  com.ibm.team.repository.IAuditableHandle OptionalProcessArea
		{
			get
			{
				return _optionalProcessArea;
			}
			set
			{
				_optionalProcessArea = value;
			}
		}

		[DataMember(Name = "optionalWorkspace", Order = 4)]
		public  IWorkspaceHandle OptionalWorkspace
		{
			get
			{
				return _optionalWorkspace;
			}
			set
			{
				_optionalWorkspace = value;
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

		[DataMember(Name = "optionalContainsBaseline", Order = 6)]
		public  Baseline[] OptionalContainsBaseline
		{
			get
			{
				return _optionalContainsBaseline;
			}
			set
			{
				_optionalContainsBaseline = value;
			}
		}

	}
}
