/*
 * Pairs a component handle with a long count of bases in its history, which stays zero when the
 * data omits it.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class PastComponent : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "numBasesInHistory", Order = 1)]
		public long NumBasesInHistory
		{
			get;
			set;
		}

		[DataMember(Name = "component", Order = 2)]
		public IComponentHandle Component
		{
			get;
			set;
		}
	}
}
