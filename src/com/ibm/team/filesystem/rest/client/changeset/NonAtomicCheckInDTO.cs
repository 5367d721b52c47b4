/*
 * Data contract carrying a repository URL, a workspace item id and two counts, each serialized
 * under the key given in its DataMember.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class NonAtomicCheckInDTO : Value {

		[DataMember(Name="repositoryURL", Order=1)]
		public String RepositoryURL { get; set; }

		[DataMember(Name="workspaceItemId", Order=2)]
		public String WorkspaceItemId { get; set; }

		/// <summary>
		/// An int reads as 0 when its key is absent, so a missing count and a real zero look alike.
		/// </summary>
		[DataMember(Name="numChanges", Order=3)]
		public int NumChanges { get; set; }

		[DataMember(Name="numUploads", Order=4)]
		public int NumUploads { get; set; }

	}
}
