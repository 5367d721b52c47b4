/*
 * Describes a name match as a pattern string with exact and ignoreCase flags; each flag stays
 * false unless it is set or present in the data.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class NameFilter : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "matchPattern", Order = 1)]
		public string MatchPattern
		{
			get;
			set;
		}

		[DataMember(Name = "exact", Order = 2)]
		public bool Exact
		{
			get;
			set;
		}

		[DataMember(Name = "ignoreCase", Order = 3)]
		public bool IgnoreCase
		{
			get;
			set;
		}
	}
}
