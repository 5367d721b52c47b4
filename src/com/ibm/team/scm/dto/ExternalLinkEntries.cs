/*
 * Groups external link entries into a single array so that a whole list of links is serialized as
 * one value.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ExternalLinkEntries : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "links", Order = 1)]
		public ExternalLinkEntry[] Links
		{
			get;
			set;
		}
	}
}
