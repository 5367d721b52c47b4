/*
 * Holds start and end as plain strings; nothing here parses them or checks that start comes before
 * end.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class DateRange : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "start", Order = 1)]
		public string Start
		{
			get;
			set;
		}

		[DataMember(Name = "end", Order = 2)]
		public string End
		{
			get;
			set;
		}
	}
}
