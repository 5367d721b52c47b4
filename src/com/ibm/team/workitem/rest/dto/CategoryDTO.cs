/*
 * Adds a "path" string to the UIItemDTO contract; the serializer writes derived members after all
 * of the base type's members.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  CategoryDTO : com.ibm.team.workitem.query.rest.dto.UIItemDTO  { 


		[DataMember(Name="path", Order=1)]  
		public string Path { get; set; }


	} //EOC 
} //EONS 
