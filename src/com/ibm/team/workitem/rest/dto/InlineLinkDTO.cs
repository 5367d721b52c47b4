/*
 * Marks a span by an integer offset and length and attaches arrays of URIs and web URIs to it.
 * ContentDTO holds these entries in its links array.
 */
using System; 
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 

	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  InlineLinkDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="offset", Order=1)]  
		public int Offset { get; set; }

		[DataMember(Name="length", Order=2)]  
		public int Length { get; set; }

		[DataMember(Name="uri", Order=3)]  
		public string[] Uri { get; set; }

		[DataMember(Name="weburi", Order=4)]  
		public string[] Weburi { get; set; }


	} //EOC 
} //EONS 
