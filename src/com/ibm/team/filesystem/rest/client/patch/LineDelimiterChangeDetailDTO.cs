/*
 * Records a line-delimiter change as before and after delimiter strings, which are serialized
 * after the inherited ChangeDetailDTO members.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class LineDelimiterChangeDetailDTO : ChangeDetailDTO
	{
		[DataMemberAttribute(Name = "beforeLineDelimiter", Order = 1)]
		public string BeforeLineDelimiter { get; set; }
	
		[DataMemberAttribute(Name = "afterLineDelimiter", Order = 2)]
		public string AfterLineDelimiter { get; set; }
	}
}
