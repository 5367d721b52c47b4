/*
 * Groups component-level lock reports under one stream, which is identified by both its item id
 * and its display name.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.locks
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
	public class StreamLockReportDTO : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// The Order values fix the serialized sequence: component reports first, then the id, then
		/// the name.
		/// </summary>
		[DataMemberAttribute(Name = "componentLockReports", Order = 1)]
		public ComponentLockReportDTO[] ComponentLockReports { get; set; }
	
		[DataMemberAttribute(Name = "streamItemId", Order = 2)]
		public string StreamItemId { get; set; }
	
		[DataMemberAttribute(Name = "streamName", Order = 3)]
		public string StreamName { get; set; }
	}
}
