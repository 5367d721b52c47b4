/*
 * Extends UIItemDTO with a project-timeline flag, string start and end dates and an array of
 * IterationDTO entries, each of which can nest its own iterations.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  TimelineDTO : com.ibm.team.workitem.query.rest.dto.UIItemDTO  { 


		[DataMember(Name="isProjectTimeline", Order=1)]  
		public bool IsProjectTimeline { get; set; }

		[DataMember(Name="startDate", Order=2)]  
		public string StartDate { get; set; }

		[DataMember(Name="endDate", Order=3)]  
		public string EndDate { get; set; }

		[DataMember(Name="iterations", Order=4)]  
		public com.ibm.team.workitem.rest.dto.IterationDTO[] Iterations { get; set; }


	} //EOC 
} //EONS 
