namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	/// <summary>
	/// A subcomponent that a change set adds to or removes from a component ("Addition" or
	/// "Removal"), with its name and whether it is accessible, loaded and in the workspace or stream.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class SubComponentSyncDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="id", Order=1)]
		public int Id { get; set; }
		[DataMember(Name="itemId", Order=2)]
		public string ItemId { get; set; }
		[DataMember(Name="name", Order=3)]
		public string Name { get; set; }
		[DataMember(Name="changeType", Order=4)]
		public string ChangeType { get; set; }
		[DataMember(Name="isInaccessible", Order=5)]
		public bool IsInaccessible { get; set; }
		[DataMember(Name="isNotInWorkspaceOrStream", Order=6)]
		public bool IsNotInWorkspaceOrStream { get; set; }
		[DataMember(Name="isLoaded", Order=7)]
		public bool IsLoaded { get; set; }
	}
}
