/*
 * Holds one auditable handle as processArea, typed as the broad auditable handle rather than a
 * narrower one.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ProcessAreaScope : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "processArea", Order = 1)]
		public IAuditableHandle ProcessArea
		{
			get;
			set;
		}
	}
}
