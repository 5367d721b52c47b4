/*
 * Wraps an object array, so each element's runtime type decides how that element is serialized.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  ListDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="items", Order=1)]  
		public object[] Items { get; set; }


	} //EOC 
} //EONS 
