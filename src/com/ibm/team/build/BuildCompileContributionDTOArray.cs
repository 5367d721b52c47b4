/*
 * Holds compile contribution DTOs as one serializable object whose only member travels under the
 * wire name contributions.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.build
{
	#pragma warning disable 1591
	[DataContract(Name = "BuildCompileContributionDTOArray",Namespace = "com.ibm.team.build")]
	public class BuildCompileContributionDTOArray
	{
		[DataMember(Name = "contributions", Order = 1)]
		public com.ibm.team.build.rest.CompileContributionDTO[] Contributions;
	}
}
