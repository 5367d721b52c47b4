/*
 * Wraps build item name pair DTOs under the member name children, in contract namespace
 * com.ibm.team.build rather than its C# namespace.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.foundation.dtos.wrappers.build
{
	#pragma warning disable 1591
	[DataContract(Name = "BuildItemNamePairDTOArray",Namespace = "com.ibm.team.build")]
	public class BuildItemNamePairDTOArray
	{
		[DataMember(Name = "children", Order = 1)]
		public com.ibm.team.build.rest.BuildItemNamePairDTO[] Children;
	}
}
