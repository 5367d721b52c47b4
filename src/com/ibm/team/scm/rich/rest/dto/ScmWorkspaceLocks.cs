using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	/// <summary>
	/// The locks in one workspace or stream, per component.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmWorkspaceLocks : Value {
		[DataMember(Name="workspace", Order=1)]
		public IWorkspaceHandle Workspace { get; set; }

		[DataMember(Name="componentLocks", Order=2)]
		public ScmComponentLocks[] ComponentLocks { get; set; }
	}
}
