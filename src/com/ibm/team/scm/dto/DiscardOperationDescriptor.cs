/*
 * Adds no members, so only the inherited siloed descriptor fields are serialized.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class DiscardOperationDescriptor : SiloedWorkspaceOperationDescriptor
	{

	}
}
