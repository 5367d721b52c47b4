/*
 * Extends UIItemDTO with flags and string start and end dates, and nests child IterationDTO
 * entries so that a whole tree travels as one value.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  IterationDTO : com.ibm.team.workitem.query.rest.dto.UIItemDTO  { 


		[DataMember(Name="current", Order=1)]  
		public bool Current { get; set; }

		[DataMember(Name="inScope", Order=2)]  
		public bool InScope { get; set; }

		[DataMember(Name="startDate", Order=3)]  
		public string StartDate { get; set; }

		[DataMember(Name="endDate", Order=4)]  
		public string EndDate { get; set; }

		[DataMember(Name="isBacklog", Order=5)]  
		public bool IsBacklog { get; set; }

		/// <summary>
		/// Each nested entry is itself an IterationDTO and can carry its own iterations; this type
		/// sets no depth limit.
		/// </summary>
		[DataMember(Name="iterations", Order=6)]  
		public com.ibm.team.workitem.rest.dto.IterationDTO[] Iterations { get; set; }

		[DataMember(Name="hasDeliverable", Order=7)]  
		public bool HasDeliverable { get; set; }


	} //EOC 
} //EONS 
