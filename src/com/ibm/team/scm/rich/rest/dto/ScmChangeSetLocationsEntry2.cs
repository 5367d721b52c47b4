/*
 * Adds port info to a locations entry; base members serialize first, so portInfo follows
 * snapshotItemIds despite its Order of 1.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmChangeSetLocationsEntry2 : ScmChangeSetLocationsEntry {
		[DataMember(Name="portInfo", Order=1)]
		public ScmPortInfo PortInfo { get; set; }
	}
}
