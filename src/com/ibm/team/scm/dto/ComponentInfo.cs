/*
 * Extends ComponentStateSummary with per-workspace details of one component: index, delivery time
 * and deliverer, change history, basis baseline, current change set, conflicts and accept queue
 * size. Because of the inheritance, the data contract serializer writes the summary's state
 * counters before these members.
 */
using System;
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>Provides information on a component in a particular workspace.</summary>
	[DataContract(Name = "ComponentInfo", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentInfo : ComponentStateSummary
	{
		/// <summary>
		/// A long with no range check; an instance that never sets it reports zero.
		/// </summary>
		private long _index;
		/// <summary>
		/// Kept as a string, so the time is neither parsed nor validated here.
		/// </summary>
		private string _deliveryDate;
		private com.ibm.team.repository.IContributorHandle _deliveredBy;
		private IChangeHistoryHandle _changehistory;
		private IBaselineHandle _basis;
		private IChangeSetHandle _currentChangeSet;
		/// <summary>
		/// A null array and an empty array stay distinct values after serialization; this class
		/// does not turn one into the other.
		/// </summary>
		private ItemConflictReport[] _conflicts;
		/// <summary>
		/// Stored as a long, with no link enforced to the inherited AcceptQueueState counter.
		/// </summary>
		private long _acceptQueueSize;

		[DataMember(Name = "index", Order = 1)]
		public  long Index
		{
			get
			{
				return _index;
			}
			set
			{
				_index = value;
			}
		}

		[DataMember(Name = "deliveryDate", Order = 2)]
		public  string DeliveryDate
		{
			get
			{
				return _deliveryDate;
			}
			set
			{
				_deliveryDate = value;
			}
		}

		[DataMember(Name = "deliveredBy", Order = 3)]
		public  com.ibm.team.repository.IContributorHandle DeliveredBy
		{
			get
			{
				return _deliveredBy;
			}
			set
			{
				_deliveredBy = value;
			}
		}

		[DataMember(Name = "changehistory", Order = 4)]
		public  IChangeHistoryHandle Changehistory
		{
			get
			{
				return _changehistory;
			}
			set
			{
				_changehistory = value;
			}
		}

		[DataMember(Name = "basis", Order = 5)]
		public  IBaselineHandle Basis
		{
			get
			{
				return _basis;
			}
			set
			{
				_basis = value;
			}
		}

		[DataMember(Name = "currentChangeSet", Order = 6)]
		public  IChangeSetHandle CurrentChangeSet
		{
			get
			{
				return _currentChangeSet;
			}
			set
			{
				_currentChangeSet = value;
			}
		}

		[DataMember(Name = "conflicts", Order = 7)]
		public  ItemConflictReport[] Conflicts
		{
			get
			{
				return _conflicts;
			}
			set
			{
				_conflicts = value;
			}
		}

		[DataMember(Name = "acceptQueueSize", Order = 8)]
		public  long AcceptQueueSize
		{
			get
			{
				return _acceptQueueSize;
			}
			set
			{
				_acceptQueueSize = value;
			}
		}

	}
}
