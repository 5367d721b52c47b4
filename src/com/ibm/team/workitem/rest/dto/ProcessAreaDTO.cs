/*
 * Describes a process area by item id, state id, name and development line id, and nests child
 * ProcessAreaDTO entries so a hierarchy fits in one value.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  ProcessAreaDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="itemId", Order=1)]  
		public string ItemId { get; set; }

		[DataMember(Name="stateId", Order=2)]  
		public string StateId { get; set; }

		[DataMember(Name="name", Order=3)]  
		public string Name { get; set; }

		/// <summary>
		/// A ProjectAreaDTO placed in this array serializes as the subtype only if the serializer
		/// knows that type.
		/// </summary>
		[DataMember(Name="children", Order=4)]  
		public com.ibm.team.workitem.rest.dto.ProcessAreaDTO[] Children { get; set; }

		[DataMember(Name="developmentLineId", Order=5)]  
		public string DevelopmentLineId { get; set; }


	} //EOC 
} //EONS 
