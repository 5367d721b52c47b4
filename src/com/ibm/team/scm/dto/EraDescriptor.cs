/*
 * Refers to a previous change history through a handle and carries recent history entries inline
 * as an array, written in that order.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class EraDescriptor : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "previousEra", Order = 1)]
		public IChangeHistoryHandle PreviousEra
		{
			get;
			set;
		}

		[DataMember(Name = "recentEntries", Order = 2)]
		public ChangeHistoryEntry[] RecentEntries
		{
			get;
			set;
		}
	}
}
