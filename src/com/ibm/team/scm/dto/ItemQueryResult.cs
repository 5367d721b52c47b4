/*
 * Returns full repository items, despite the itemHandles name, together with a last timestamp that
 * is kept as a string rather than a date.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ItemQueryResult : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "itemHandles", Order = 1)]
		public com.ibm.team.repository.Item[] ItemHandles
		{
			get;
			set;
		}

		[DataMember(Name = "lastTimestamp", Order = 2)]
		public string LastTimestamp
		{
			get;
			set;
		}
	}
}
