/*
 * Wraps build results in one data contract object, serializing the array under the member name
 * buildResults.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.build
{
	#pragma warning disable 1591
	[DataContract(Name = "BuildResultArray",Namespace = "com.ibm.team.build")]
	public class BuildResultArray
	{
		[DataMember(Name = "buildResults", Order = 1)]
		public BuildResult[] BuildResults;
	}
}
