/*
 * Adds before and after content hashes to a change detail. Under data-contract rules the inherited
 * ChangeDetailDTO members are serialized first, then these two in Order sequence.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class ContentChangeDetailDTO : ChangeDetailDTO
	{
		[DataMemberAttribute(Name = "beforeContentHash", Order = 1)]
		public string BeforeContentHash { get; set; }
	
		[DataMemberAttribute(Name = "afterContentHash", Order = 2)]
		public string AfterContentHash { get; set; }
	}
}
