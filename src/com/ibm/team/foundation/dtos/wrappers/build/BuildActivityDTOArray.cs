/*
 * Wraps build activity DTOs under the member name activities; its contract namespace is
 * com.ibm.team.build, not its C# namespace.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.foundation.dtos.wrappers.build
{
	#pragma warning disable 1591
	[DataContract(Name = "BuildActivityDTOArray",Namespace = "com.ibm.team.build")]
	public class BuildActivityDTOArray
	{
		[DataMember(Name = "activities", Order = 1)]
		public com.ibm.team.build.rest.BuildActivityDTO[] Activities;
	}
}
