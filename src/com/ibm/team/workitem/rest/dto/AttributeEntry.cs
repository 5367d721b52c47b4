/*
 * A key/value pair whose value is typed as object, so its wire shape depends on the runtime value,
 * and any non-primitive value must be a type the serializer knows.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  AttributeEntry : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="key", Order=1)]  
		public string Key { get; set; }

		[DataMember(Name="value", Order=2)]  
		public object Value { get; set; }


	} //EOC 
} //EONS 
