/*
 * Wire shape of a build action: one string value serialized under the element name action.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build {

	[DataContract( Namespace="com.ibm.team.build")]
	public class BuildAction : Value
	{
		[DataMember( Name="action", Order=1 )]
		public string Action { get; set; }
	}
}
