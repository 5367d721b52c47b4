/*
 * Lists where one change set appears, by workspace item ids and snapshot item ids, and serves as
 * the base of the Entry2 and Entry3 types.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmChangeSetLocationsEntry : Value {
		[DataMember(Name="changeSetItemId", Order=1)]
		public string ChangeSetItemId { get; set; }
		
		[DataMember(Name="workspaceItemIds", Order=2)]
		public string[] WorkspaceItemIds { get; set; }
		
		[DataMember(Name="snapshotItemIds", Order=3)]
		public string[] SnapshotItemIds { get; set; }
	}
}
