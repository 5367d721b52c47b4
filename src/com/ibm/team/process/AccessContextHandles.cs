/*
 * Declares two handle classes with no members of their own. Each differs from AuditableHandle only
 * in the interface it implements and its contract namespace.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;

namespace com.ibm.team.process {
	[DataContract(Namespace="com.ibm.team.process")]
	public class ProjectLinkHandle : AuditableHandle, IProjectLinkHandle {
	}

	[DataContract(Namespace="com.ibm.team.process")]
	public class ReadAccessListHandle : AuditableHandle, IReadAccessListHandle {
	}
}
