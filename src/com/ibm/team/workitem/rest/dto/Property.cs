/*
 * A string key and string value pair, used for the properties of pages, sections, presentations
 * and quick information.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  Property : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="key", Order=1)]  
		public string Key { get; set; }

		[DataMember(Name="value", Order=2)]  
		public string Value { get; set; }


	} //EOC 
} //EONS 
