/*
 * Wraps build engines in one data contract object; the array is serialized under the name
 * buildEngines.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.build
{
	#pragma warning disable 1591
	[DataContract(Name = "BuildEngineArray",Namespace = "com.ibm.team.build")]
	public class BuildEngineArray
	{
		[DataMember(Name = "buildEngines", Order = 1)]
		public BuildEngine[] BuildEngines;
	}
}
