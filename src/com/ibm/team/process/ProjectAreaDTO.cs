/*
 * A project area reference made of a base URL, item id and name, with no Value base class. The @
 * prefix lets the keyword internal be used as a namespace part.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.process.@internal.common.rest {
	[DataContract(Namespace="com.ibm.team.process.internal.common.rest")]
	public class ProjectAreaDTO {
		[DataMember(Name="ccmBaseUrl",Order=1)]
		public string CcmBaseUrl { get; set; }
		[DataMember(Name="itemId",Order=2)]
		public string ItemId { get; set; }
		[DataMember(Name="name",Order=3)]
		public string Name { get; set; }
	}
}
