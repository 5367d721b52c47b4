/*
 * Data contract for one component in a structured report: its baselines, its change set and
 * conflicted item ids, the component id and name, and a current patch. An array of these sits in
 * StructuredUpdateReportDTO.Components.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset {
	using CurrentPatchDTO = com.ibm.team.filesystem.rest.client.patch.CurrentPatchDTO;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class StructuredComponentUpdateReportDTO : Value {

		
		[DataMember(Name="baselines", Order=1)]
		public StructuredBaselineUpdateReportDTO[] Baselines { get; set; }

		[DataMember(Name="changeSetItemIds", Order=2)]
		public String[] ChangeSetItemIds { get; set; }

		[DataMember(Name="conflictedItemIds", Order=3)]
		public String[] ConflictedItemIds { get; set; }

		[DataMember(Name="componentItemId", Order=4)]
		public String ComponentItemId { get; set; }

		[DataMember(Name="componentName", Order=5)]
		public String ComponentName { get; set; }

		/// <summary>
		/// The type comes through the CurrentPatchDTO alias declared inside the namespace, and the
		/// member is null when the key is missing.
		/// </summary>
		[DataMember(Name="currentPatch", Order=6)]
		public CurrentPatchDTO CurrentPatch { get; set; }

	}
}
