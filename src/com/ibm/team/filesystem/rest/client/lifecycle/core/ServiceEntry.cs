/*
 * One key and value pair in the compatibility list, linking a string key to that service's report.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.rest.client.lifecycle.core {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.lifecycle.core")]
	public class ServiceEntry : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="key",Order=1)]
		public string Key { get; set; }
		[DataMember(Name="value",Order=2)]
		public ServiceReport Value { get; set; }
	}
}
