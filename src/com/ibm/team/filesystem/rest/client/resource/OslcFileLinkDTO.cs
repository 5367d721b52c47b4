/*
 * Describes one link from a file to a related artifact: the artifact URI, a relationship display
 * name, an icon, the relationship URI and the direction.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.resource
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
	public class OslcFileLinkDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "relatedArtifactUri", Order = 1)]
		public string RelatedArtifactUri { get; set; }
	
		[DataMemberAttribute(Name = "relationshipDisplayName", Order = 2)]
		public string RelationshipDisplayName { get; set; }
	
		[DataMemberAttribute(Name = "relationshipIcon", Order = 3)]
		public string RelationshipIcon { get; set; }
	
		[DataMemberAttribute(Name = "oslcRelationshipUri", Order = 4)]
		public string OslcRelationshipUri { get; set; }
	
		/// <summary>
		/// IsOutgoingLink is a nullable bool, so an absent key leaves it null, which is distinct
		/// from false; callers must handle all three states.
		/// </summary>
		[DataMemberAttribute(Name = "isOutgoingLink", Order = 5)]
		public bool? IsOutgoingLink { get; set; }
	}
}
