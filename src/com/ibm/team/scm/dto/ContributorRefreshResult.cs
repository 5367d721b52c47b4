/*
 * Extends the refresh parameter with suspended and pending change sets, suspended change set
 * handles and workspace locks.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ContributorRefreshResult : ContributorRefreshParameter
	{
		/// <summary>
		/// Order 1 here still comes after all four inherited members, because base-class members
		/// are serialized before derived ones whatever their Order.
		/// </summary>
		[DataMember(Name = "suspendedChangeSets", Order = 1)]
		public ChangeSet[] SuspendedChangeSets
		{
			get;
			set;
		}

		[DataMember(Name = "suspendedChangeSetHandles", Order = 2)]
		public IChangeSetHandle[] SuspendedChangeSetHandles
		{
			get;
			set;
		}

		[DataMember(Name = "locks", Order = 3)]
		public WorkspaceLocks[] Locks
		{
			get;
			set;
		}

		[DataMember(Name = "pendingChangeSets", Order = 4)]
		public ChangeSet[] PendingChangeSets
		{
			get;
			set;
		}
	}
}
