/*
 * Data contract describing one conflicted item by component id, versionable item id and type,
 * path, and two string codes; ResolveAsMergedResultDTO lists it in two arrays.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.conflict {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.conflict")]
	public class ConflictedChangeDTO : Value {

		[DataMember(Name="componentItemId", Order=1)]
		public String ComponentItemId { get; set; }

		[DataMember(Name="versionableItemId", Order=2)]
		public String VersionableItemId { get; set; }

		[DataMember(Name="versionableItemType", Order=3)]
		public String VersionableItemType { get; set; }

		[DataMember(Name="path", Order=4)]
		public com.ibm.team.filesystem.rest.client.core.PathDTO Path { get; set; }

		/// <summary>
		/// Kind and ConflictType are free strings, so their values are not checked when
		/// deserialized.
		/// </summary>
		[DataMember(Name="kind", Order=5)]
		public String Kind { get; set; }

		[DataMember(Name="conflictType", Order=6)]
		public String ConflictType { get; set; }
	}
}
