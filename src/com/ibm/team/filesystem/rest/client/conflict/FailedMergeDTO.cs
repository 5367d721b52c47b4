/*
 * Data contract sharing its first four keys and Order values with ConflictedChangeDTO, with two
 * flags in place of kind and conflictType.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.conflict {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.conflict")]
	public class FailedMergeDTO : Value {
		[DataMember(Name="componentItemId", Order=1)]
		public String ComponentItemId { get; set; }

		[DataMember(Name="versionableItemId", Order=2)]
		public String VersionableItemId { get; set; }

		[DataMember(Name="versionableItemType", Order=3)]
		public String VersionableItemType { get; set; }

		[DataMember(Name="path", Order=4)]
		public com.ibm.team.filesystem.rest.client.core.PathDTO Path { get; set; }

		/// <summary>
		/// The two flags are independent bools, and both read as false when absent, which looks the
		/// same as both being explicitly false.
		/// </summary>
		[DataMember(Name="unknownContentType", Order=5)]
		public bool UnknownContentType { get; set; }

		[DataMember(Name="noMergerForContentType", Order=6)]
		public bool NoMergerForContentType { get; set; }
	}
}
