/*
 * Configures a quick information entry with a title, widget, target part id, link type id, a
 * source-link flag and Property pairs.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  QuickInformationDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="title", Order=1)]  
		public string Title { get; set; }

		[DataMember(Name="widget", Order=2)]  
		public string Widget { get; set; }

		[DataMember(Name="targetPartId", Order=3)]  
		public string TargetPartId { get; set; }

		[DataMember(Name="linkTypeId", Order=4)]  
		public string LinkTypeId { get; set; }

		/// <summary>
		/// False is written when unset, so a reader sees the same value as an explicit false.
		/// </summary>
		[DataMember(Name="isSourceLink", Order=5)]  
		public bool IsSourceLink { get; set; }

		[DataMember(Name="properties", Order=6)]  
		public com.ibm.team.workitem.rest.dto.Property[] Properties { get; set; }


	} //EOC 
} //EONS 
