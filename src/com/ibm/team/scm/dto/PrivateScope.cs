/*
 * Holds a single auditable handle as owner; it has the same shape as the public scope type.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class PrivateScope : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "owner", Order = 1)]
		public IAuditableHandle Owner
		{
			get;
			set;
		}
	}
}
