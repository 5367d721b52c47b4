/*
 * Detail for a move or rename: old and new parent ids and names, a parent path hint for each side,
 * and the Move and Rename flags. The two flags are independent bools, so both can be true in one
 * detail.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class MoveChangeDetailDTO : ChangeDetailDTO
	{
		[DataMemberAttribute(Name = "beforeParentId", Order = 1)]
		public string BeforeParentId { get; set; }
	
		[DataMemberAttribute(Name = "afterParentId", Order = 2)]
		public string AfterParentId { get; set; }
	
		[DataMemberAttribute(Name = "beforeName", Order = 3)]
		public string BeforeName { get; set; }
	
		[DataMemberAttribute(Name = "afterName", Order = 4)]
		public string AfterName { get; set; }
	
		[DataMemberAttribute(Name = "beforeParentPathHint", Order = 5)]
		public string BeforeParentPathHint { get; set; }
	
		[DataMemberAttribute(Name = "afterParentPathHint", Order = 6)]
		public string AfterParentPathHint { get; set; }
	
		[DataMemberAttribute(Name = "move", Order = 7)]
		public bool Move { get; set; }
	
		[DataMemberAttribute(Name = "rename", Order = 8)]
		public bool Rename { get; set; }
	
		/// <summary>
		/// IncidentalDetails is a single string, whereas VersionableChangeDTO.Incidentals is a
		/// string array.
		/// </summary>
		[DataMemberAttribute(Name = "incidentalDetails", Order = 9)]
		public string IncidentalDetails { get; set; }
	}
}
