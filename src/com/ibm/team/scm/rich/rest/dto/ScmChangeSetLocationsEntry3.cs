/*
 * Adds baseline item ids on top of Entry2; inherited members serialize first, placing
 * baselineItemIds after portInfo.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmChangeSetLocationsEntry3 : ScmChangeSetLocationsEntry2 {
		[DataMember(Name="baselineItemIds", Order=1)]
		public string[] BaselineItemIds { get; set; }
	}
}
