/*
 * Wraps build result record DTOs in one data contract object, with the array carried under the
 * member name resultRecords.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.build.rest
{
	#pragma warning disable 1591
	[DataContract(Name = "BuildResultRecordDTOArray",Namespace = "com.ibm.team.build.rest")]
	public class BuildResultRecordDTOArray
	{
		[DataMember(Name = "resultRecords", Order = 1)]
		public BuildResultRecordDTO[] ResultRecords;
	}
}
