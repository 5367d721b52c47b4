/*
 * Pairs a change history handle named crossComponentLink with an array of change set handles; the
 * link is written first.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ItemHistoryResult : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "crossComponentLink", Order = 1)]
		public IChangeHistoryHandle CrossComponentLink
		{
			get;
			set;
		}

		[DataMember(Name = "changeSets", Order = 2)]
		public IChangeSetHandle[] ChangeSets
		{
			get;
			set;
		}
	}
}
