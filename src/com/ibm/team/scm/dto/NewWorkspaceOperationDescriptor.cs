/*
 * Adds no members, so only the inherited workspace operation descriptor fields are serialized.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class NewWorkspaceOperationDescriptor : WorkspaceOperationDescriptor
	{
	}
}
