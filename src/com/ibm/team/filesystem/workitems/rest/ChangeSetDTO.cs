/*
 * A change-set summary for the work-item layer: identity, author, comment, active and delivered
 * flags, and the paths of modified files, folders and symbolic links in three separate arrays.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class ChangeSetDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="id",Order=1)]
		public string Id { get; set; }
		[DataMember(Name="isInaccessible",Order=2)]
		public bool IsInaccessible { get; set; }
		[DataMember(Name="author",Order=3)]
		public ContributorDTO Author { get; set; }
		[DataMember(Name="comment",Order=4)]
		public string Comment { get; set; }
		[DataMember(Name="isActive",Order=5)]
		public bool IsActive { get; set; }
		[DataMember(Name="isDelivered",Order=6)]
		public bool IsDelivered { get; set; }
		/// <summary>
		/// DeliveryTime is an unparsed string. It and DeliveredBy are set independently of
		/// IsDelivered, so either may be null whatever that flag holds.
		/// </summary>
		[DataMember(Name="deliveryTime",Order=7)]
		public string DeliveryTime { get; set; }
		[DataMember(Name="deliveredBy",Order=8)]
		public ContributorDTO DeliveredBy { get; set; }
		[DataMember(Name="filesModified",Order=9)]
		public string[] FilesModified { get; set; }
		[DataMember(Name="foldersModified",Order=10)]
		public string[] FoldersModified { get; set; }
		[DataMember(Name="symLinksModified",Order=11)]
		public string[] SymLinksModified { get; set; }
	}
}
