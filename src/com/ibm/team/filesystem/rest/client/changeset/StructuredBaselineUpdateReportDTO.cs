/*
 * Data contract for one baseline entry inside StructuredComponentUpdateReportDTO.Baselines.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class StructuredBaselineUpdateReportDTO : Value {

		
		/// <summary>
		/// BaselineId is a long, separate from the string BaselineItemId, and it reads as 0 when
		/// absent.
		/// </summary>
		[DataMember(Name="baselineId", Order=1)]
		public long BaselineId { get; set; }

		[DataMember(Name="baselineItemId", Order=2)]
		public String BaselineItemId { get; set; }

		[DataMember(Name="baselineName", Order=3)]
		public String BaselineName { get; set; }
	}
}
