/*
 * Describes one link as two strings, a type and a target, serialized as type and then toLink, with
 * no validation.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using System;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ExternalLinkEntry : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "type", Order = 1)]
		public string Type
		{
			get;
			set;
		}
		[DataMember(Name = "toLink", Order = 2)]
		public string ToLink
		{
			get;
			set;
		}
	}
}
