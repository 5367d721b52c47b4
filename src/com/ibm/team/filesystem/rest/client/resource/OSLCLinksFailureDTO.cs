/*
 * Ties an array of InvalidOSLCLinkDTO entries to the file path and share they belong to.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.resource
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
	public class OSLCLinksFailureDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "fileName", Order = 1)]
		public com.ibm.team.filesystem.rest.client.core.PathDTO FileName { get; set; }
	
		[DataMemberAttribute(Name = "share", Order = 2)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO Share { get; set; }
	
		/// <summary>
		/// The property and its wire key are spelled InvalidOSLSLinks and invalidOSLSLinks, and the
		/// key must match the peer's payload exactly for the array to be filled.
		/// </summary>
		[DataMemberAttribute(Name = "invalidOSLSLinks", Order = 3)]
		public InvalidOSLCLinkDTO[] InvalidOSLSLinks { get; set; }
	}
}
