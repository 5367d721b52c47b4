/*
 * Wraps one auditable handle under the element name scope, serialized after any members inherited
 * from the base value.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ContributorDeferringScope : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "scope", Order = 1)]
		public IAuditableHandle Scope
		{
			get;
			set;
		}
	}
}
