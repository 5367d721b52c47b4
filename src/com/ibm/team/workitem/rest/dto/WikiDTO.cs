/*
 * Carries htmlText and wikiText, serialized in that order; no code here converts one form into the
 * other or keeps them in step.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.workitem.rest.dto
{
	#pragma warning disable 1591
	[DataContract(Name = "WikiDTO",Namespace = "com.ibm.team.workitem.rest.dto")]
	public class WikiDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "htmlText", Order = 1)]
		public string HtmlText    { get; set; }
		[DataMember(Name = "wikiText", Order = 2)]
		public string WikiText    { get; set; }
	}
}
