/*
 * Wraps JUnit component DTOs in one data contract object whose array is serialized under the
 * member name components.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.build
{
	#pragma warning disable 1591
	[DataContract(Name = "BuildTestComponentDTOArray",Namespace = "com.ibm.team.build")]
	public class BuildTestComponentDTOArray
	{
		[DataMember(Name = "components", Order = 1)]
		public com.ibm.team.build.rest.JUnitComponentDTO[] Components;
	}
}
