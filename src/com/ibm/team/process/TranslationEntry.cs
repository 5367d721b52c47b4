/*
 * Holds a locale string with a translated name and summary. The locale format is not checked, so
 * any string passes through unchanged.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.process {
	[DataContract(Namespace="com.ibm.team.process")]
	public class TranslationEntry
		: Value
	{
		
		[DataMember(Name=@"locale", Order=1)]
		public string Locale { get; set; } 
		
		[DataMember(Name=@"name", Order=2)]
		public string Name { get; set; } 
		
		[DataMember(Name=@"summary", Order=3)]
		public string Summary { get; set; } 
		
	}
}
