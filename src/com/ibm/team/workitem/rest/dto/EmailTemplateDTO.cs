/*
 * Holds an email template's id, description, subject, plain-text and HTML bodies and name, all as
 * strings.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  EmailTemplateDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="id", Order=1)]  
		public string Id { get; set; }

		[DataMember(Name="description", Order=2)]  
		public string Description { get; set; }

		[DataMember(Name="subject", Order=3)]  
		public string Subject { get; set; }

		[DataMember(Name="plainTextBody", Order=4)]  
		public string PlainTextBody { get; set; }

		[DataMember(Name="htmlBody", Order=5)]  
		public string HtmlBody { get; set; }

		/// <summary>
		/// Name has Order 6, so on the wire it comes after both bodies rather than next to id.
		/// </summary>
		[DataMember(Name="name", Order=6)]  
		public string Name { get; set; }


	} //EOC 
} //EONS 
