/*
 * Has the same single customAttributes Property array as BaselineCustomAttributesDTO, kept as a
 * contract type of its own.
 */
namespace com.ibm.team.filesystem.rest.client.workspace {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.workspace")]
	public class ComponentCustomAttributesDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="customAttributes", Order=1)]
		public com.ibm.team.scm.Property[] CustomAttributes { get; set; }
	}
}
