/*
 * Describes one link type by id, display label and icon, each a plain string keyed by the Name in
 * its DataMember attribute.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.resource
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
	public class FileLinkTypeDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "linkTypeID", Order = 1)]
		public string LinkTypeID { get; set; }
	
		[DataMemberAttribute(Name = "linkTypeLabel", Order = 2)]
		public string LinkTypeLabel { get; set; }
	
		[DataMemberAttribute(Name = "linkTypeIcon", Order = 3)]
		public string LinkTypeIcon { get; set; }
	}
}
