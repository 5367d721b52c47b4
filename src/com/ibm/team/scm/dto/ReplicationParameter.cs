/*
 * Base for replication requests, holding a root id and a version as plain strings that are written
 * before any subclass member.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ReplicationParameter : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "rootId", Order = 1)]
		public string RootId
		{
			get;
			set;
		}

		[DataMember(Name = "version", Order = 2)]
		public string Version
		{
			get;
			set;
		}
	}
}
