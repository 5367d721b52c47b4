/*
 * Links one locked shareable to the component, versionable item and stream it belongs to, using
 * string identifiers alongside a nested ShareableDTO.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.locks
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
	public class LockedShareableDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "componentItemId", Order = 1)]
		public string ComponentItemId { get; set; }
	
		/// <summary>
		/// The nested object is serialized inline under the key "lockedShareable"; an absent key
		/// leaves it null.
		/// </summary>
		[DataMemberAttribute(Name = "lockedShareable", Order = 2)]
		public com.ibm.team.filesystem.rest.client.core.ShareableDTO LockedShareable { get; set; }
	
		[DataMemberAttribute(Name = "versionableItemId", Order = 3)]
		public string VersionableItemId { get; set; }
	
		[DataMemberAttribute(Name = "streamItemId", Order = 4)]
		public string StreamItemId { get; set; }
	}
}
