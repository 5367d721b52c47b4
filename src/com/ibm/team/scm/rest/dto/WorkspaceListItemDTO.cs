/*
 * One entry of a workspace list: the workspace plus an inTeamArea flag, which reads as false
 * whenever the input omits it.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rest.dto")]
	public class WorkspaceListItemDTO : Value {
		[DataMember(Name="inTeamArea", Order=1)]
		public bool InTeamArea { get; set; }
		
		[DataMember(Name="workspace", Order=2)]
		public Workspace Workspace { get; set; }
	}
}
