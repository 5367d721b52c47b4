/*
 * Pairs a workspace's details with its custom attributes, which are held as an array of scm
 * Property entries rather than as a dictionary.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.rest.client.workspace {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.workspace")]
	public class WorkspaceCustomAttributesDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="workspace",Order=1)]
		public com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO Workspace { get; set; }
		[DataMember(Name="customAttributes",Order=2)]
		public com.ibm.team.scm.Property[] CustomAttributes { get; set; }
	}
}
