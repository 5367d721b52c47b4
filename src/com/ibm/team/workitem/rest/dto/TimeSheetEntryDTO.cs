/*
 * One time sheet entry: item id, string start date, time spent as a long, work type, time code,
 * time code id and a ContributorDTO creator.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  TimeSheetEntryDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="itemId", Order=1)]  
		public string ItemId { get; set; }

		[DataMember(Name="startDate", Order=2)]  
		public string StartDate { get; set; }

		/// <summary>
		/// A long with no unit defined here; 0 is written when unset.
		/// </summary>
		[DataMember(Name="timeSpent", Order=3)]  
		public long TimeSpent { get; set; }

		[DataMember(Name="workType", Order=4)]  
		public string WorkType { get; set; }

		/// <summary>
		/// Both a time code string and a separate time code id are carried, and nothing here checks
		/// that they agree.
		/// </summary>
		[DataMember(Name="timeCode", Order=5)]  
		public string TimeCode { get; set; }

		[DataMember(Name="timeCodeId", Order=6)]  
		public string TimeCodeId { get; set; }

		[DataMember(Name="creator", Order=7)]  
		public com.ibm.team.workitem.rest.dto.ContributorDTO Creator { get; set; }


	} //EOC 
} //EONS 
