/*
 * Describes one invalid link by its link type, a reason and the link itself, all as strings;
 * OSLCLinksFailureDTO collects these in an array.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.resource
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
	public class InvalidOSLCLinkDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "linkType", Order = 1)]
		public string LinkType { get; set; }
	
		[DataMemberAttribute(Name = "reason", Order = 2)]
		public string Reason { get; set; }
	
		[DataMemberAttribute(Name = "link", Order = 3)]
		public string Link { get; set; }
	}
}
