/*
 * Data contract of two flags, backLinkRemoved and linkRemoved, serialized in that order; both read
 * as false when their keys are missing.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class RemoveChangeRequestDTO : Value {

		[DataMember(Name="backLinkRemoved", Order=1)]
		public bool BackLinkRemoved { get; set; }

		[DataMember(Name="linkRemoved", Order=2)]
		public bool LinkRemoved { get; set; }
	}
}
