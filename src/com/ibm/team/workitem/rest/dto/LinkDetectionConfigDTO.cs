/*
 * Carries a project area id, an array of work item type names and two name strings;
 * EditorPresentationDTO holds one of these.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  LinkDetectionConfigDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="projectAreaId", Order=1)]  
		public string ProjectAreaId { get; set; }

		/// <summary>
		/// A null array and an empty array serialize differently, so a reader can tell them apart.
		/// </summary>
		[DataMember(Name="workItemTypeNames", Order=2)]  
		public string[] WorkItemTypeNames { get; set; }

		[DataMember(Name="commentName", Order=3)]  
		public string CommentName { get; set; }

		[DataMember(Name="attachmentName", Order=4)]  
		public string AttachmentName { get; set; }


	} //EOC 
} //EONS 
