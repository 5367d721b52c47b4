/*
 * Describes one incoming link to a file by link type name, source URI and icon, all kept as
 * strings with no URI parsing at this layer.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.resource
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
	public class IncomingFileLinkDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "linkTypeName", Order = 1)]
		public string LinkTypeName { get; set; }
	
		[DataMemberAttribute(Name = "sourceUri", Order = 2)]
		public string SourceUri { get; set; }
	
		[DataMemberAttribute(Name = "linkTypeIcon", Order = 3)]
		public string LinkTypeIcon { get; set; }
	}
}
