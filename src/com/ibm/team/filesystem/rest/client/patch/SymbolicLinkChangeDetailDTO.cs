/*
 * Records a symbolic-link change as before and after target strings, plus before and after
 * directory flags.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class SymbolicLinkChangeDetailDTO : ChangeDetailDTO
	{
		[DataMemberAttribute(Name = "beforeTarget", Order = 1)]
		public string BeforeTarget { get; set; }
	
		[DataMemberAttribute(Name = "afterTarget", Order = 2)]
		public string AfterTarget { get; set; }
	
		/// <summary>
		/// Both flags read as false when their keys are absent, so a missing key looks the same as
		/// a false value.
		/// </summary>
		[DataMemberAttribute(Name = "beforeDirectory", Order = 3)]
		public bool BeforeDirectory { get; set; }
	
		[DataMemberAttribute(Name = "afterDirectory", Order = 4)]
		public bool AfterDirectory { get; set; }
	}
}
