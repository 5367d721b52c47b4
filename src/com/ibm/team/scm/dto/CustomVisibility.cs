/*
 * Declares a data contract that has no members of its own.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class CustomVisibility : com.ibm.team.repository.dtos.Value
	{
	}
}
