/*
 * Wraps an array of ScmSnapshot records under the key snapshots, left null when that key is
 * absent.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;



namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmSnapshotList : Value {
		[DataMember(Name="snapshots", Order=1)]
		public ScmSnapshot[] Snapshots { get; set; }
	}
}
