/*
 * Holds an entries array typed as the base entry, so by inheritance its slots can hold Entry,
 * Entry2 or Entry3 objects.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmChangeSetLocationsResult : Value {
		[DataMember(Name="entries", Order=1)]
		public ScmChangeSetLocationsEntry[] Entries { get; set; }
	}
}
