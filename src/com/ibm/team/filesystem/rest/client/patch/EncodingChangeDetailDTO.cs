/*
 * Records a character-encoding change as before and after encoding strings, on top of the shared
 * ChangeDetailDTO fields such as Id, Kind and Resolved.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class EncodingChangeDetailDTO : ChangeDetailDTO
	{
		[DataMemberAttribute(Name = "beforeCharacterEncoding", Order = 1)]
		public string BeforeCharacterEncoding { get; set; }
	
		[DataMemberAttribute(Name = "afterCharacterEncoding", Order = 2)]
		public string AfterCharacterEncoding { get; set; }
	}
}
