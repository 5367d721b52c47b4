/*
 * The report for one service: a compatible flag and the installed version, which is kept as an
 * unparsed string.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.rest.client.lifecycle.core {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.lifecycle.core")]
	public class ServiceReport : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="compatible",Order=1)]
		public bool Compatible { get; set; }
		[DataMember(Name="installedVersion",Order=2)]
		public string InstalledVersion { get; set; }
	}
}
