using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	/// <summary>
	/// The locks a lock search found, per workspace or stream.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmWorkspaceLocksResult : Value {
		[DataMember(Name="workspaceLocksList", Order=1)]
		public ScmWorkspaceLocks[] WorkspaceLocksList { get; set; }
	}
}
