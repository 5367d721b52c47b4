/*
 * Wraps status record DTOs under the member name statusRecords; the serializer writes any data
 * members inherited from Virtual before it.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.build.rest
{
	#pragma warning disable 1591
	[DataContract(Name = "BuildDefinitionStatusRecordDTOArray",Namespace = "com.ibm.team.build.rest")]
	public class BuildDefinitionStatusRecordDTOArray : com.ibm.team.repository.Virtual
	{
		[DataMember(Name = "statusRecords", Order = 1)]
		public BuildDefinitionStatusRecordDTO[] StatusRecords;
	}
}
