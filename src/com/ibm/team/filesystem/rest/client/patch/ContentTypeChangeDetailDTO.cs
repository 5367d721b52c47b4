/*
 * Records a content-type change as before and after type strings. Because it extends
 * ChangeDetailDTO, it fits the ChangeDetailDTO type of VersionableChangeDTO.ChangeDetails.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class ContentTypeChangeDetailDTO : ChangeDetailDTO
	{
		[DataMemberAttribute(Name = "beforeContentType", Order = 1)]
		public string BeforeContentType { get; set; }
	
		[DataMemberAttribute(Name = "afterContentType", Order = 2)]
		public string AfterContentType { get; set; }
	}
}
