/*
 * Holds build definitions as one data contract object whose single member is named
 * buildDefinitions on the wire.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.build
{
	#pragma warning disable 1591
	[DataContract(Name = "BuildDefinitionArray",Namespace = "com.ibm.team.build")]
	public class BuildDefinitionArray
	{
		[DataMember(Name = "buildDefinitions", Order = 1)]
		public BuildDefinition[] BuildDefinitions;
	}
}
