/*
 * Reports compatibility as an array of service entries, each of which pairs a key with its report.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.rest.client.lifecycle.core {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.lifecycle.core")]
	public class CompatabilityDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="services",Order=1)]
		public ServiceEntry[] Services { get; set; }
	}
}
