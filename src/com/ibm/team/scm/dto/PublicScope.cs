/*
 * Holds one auditable owner handle; only its contract name tells it apart from the private scope.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class PublicScope : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "owner", Order = 1)]
		public IAuditableHandle Owner
		{
			get;
			set;
		}
	}
}
