/*
 * Value wrapping a single activity id string, serialized under the element name id.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build {

	[DataContract( Namespace="com.ibm.team.build")]
	public class BuildActivityId : Value
	{
		[DataMember( Name="id", Order=1 )]
		public string Id { get; set; }
	}
}
