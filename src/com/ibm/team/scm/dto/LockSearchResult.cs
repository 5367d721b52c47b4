/*
 * Returns lock reports for each stream plus an overLimit flag, which stays false when the incoming
 * data omits it.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class LockSearchResult : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "streamReports", Order = 1)]
		public WorkspaceLocks[] StreamReports
		{
			get;
			set;
		}

		[DataMember(Name = "overLimit", Order = 2)]
		public bool OverLimit
		{
			get;
			set;
		}
	}
}
