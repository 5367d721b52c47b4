/*
 * Reference to a build definition, inheriting the handle chain from AuditableHandle down to
 * ItemHandle.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build {

	[DataContract( Namespace="com.ibm.team.build")]
	public class BuildDefinitionHandle : AuditableHandle, IBuildDefinitionHandle
	{
	}
}
