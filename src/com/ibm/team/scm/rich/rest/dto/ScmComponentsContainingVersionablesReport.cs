/*
 * Combines per-versionable reports, which refer to components only by item id, with a separate
 * array of full ScmComponent2 records; matching ids to records is left to the reader.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmComponentsContainingVersionablesReport : Value {
		[DataMember(Name="versionableReports", Order=1)]
		public ScmComponentsContainingVersionable[] VersionableReports { get; set; }
		
		[DataMember(Name="components", Order=2)]
		public ScmComponent2[] Components { get; set; }
	}
}
