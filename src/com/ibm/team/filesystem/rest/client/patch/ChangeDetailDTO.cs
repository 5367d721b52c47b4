/*
 * Base shape for one detail of a change: a port change id, its own id, a resolved flag and a kind
 * string. The subclasses in this namespace add before and after values for each kind of change.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class ChangeDetailDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "portChangeId", Order = 1)]
		public string PortChangeId { get; set; }
	
		[DataMemberAttribute(Name = "id", Order = 2)]
		public string Id { get; set; }
	
		/// <summary>
		/// Resolved reads as false when its key is absent.
		/// </summary>
		[DataMemberAttribute(Name = "resolved", Order = 3)]
		public bool Resolved { get; set; }
	
		[DataMemberAttribute(Name = "kind", Order = 4)]
		public string Kind { get; set; }
	}
}
