/*
 * Gathers an array of ScmConsolidatedChangesComponentReport records, with an int count of
 * inaccessible components and an array of change set ids under inaccessibleChangeSetIds.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmConsolidatedChangesReport : Value {
		[DataMember(Name="reports", Order=1)]
		public ScmConsolidatedChangesComponentReport[] Reports { get; set; }
		
		[DataMember(Name="inaccessibleComponentCount", Order=2)]
		public int InaccessibleComponentCount { get; set; }
		
		[DataMember(Name="inaccessibleChangeSetIds", Order=3)]
		public string[] InaccessibleChangeSetIds { get; set; }
	}
}
