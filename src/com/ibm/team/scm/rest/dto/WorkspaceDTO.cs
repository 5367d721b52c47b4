/*
 * Describes one workspace together with its components and its flow targets, where the flow
 * targets are full Workspace values rather than ids.
 */
using System.ComponentModel;
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rest.dto")]
	public class WorkspaceDTO : Virtual {
		[DataMember(Name="workspace", Order=1)]
		public Workspace Workspace { get; set; }
		
		[DataMember(Name="components", Order=2)]
		public Component[] Components { get; set; }
		
		[DataMember(Name="flowTargets", Order=3)]
		public Workspace[] FlowTargets { get; set; }
	}
}
