/*
 * Lists ScmConsolidatedParentPathInfo records under parentPathInfos together with a single
 * component id.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmConsolidatedChangeSetsPathReport : Value {
		[DataMember(Name="parentPathInfos", Order=1)]
		public ScmConsolidatedParentPathInfo[] ParentPathInfos { get; set; }
		
		[DataMember(Name="componentId", Order=2)]
		public string ComponentId { get; set; }
	}
}
