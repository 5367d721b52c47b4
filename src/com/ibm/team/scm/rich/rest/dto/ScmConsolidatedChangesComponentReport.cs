/*
 * Holds the consolidated changes for one component: per-item changes, arrays of change set infos
 * and parent infos, completeness, paging and inaccessible-count members, and the component name
 * and id.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmConsolidatedChangesComponentReport : Value {
		[DataMember(Name="itemChanges", Order=1)]
		public ScmConsolidatedItemChanges[] ItemChanges { get; set; }
		
		[DataMember(Name="changeSetInfos", Order=2)]
		public ScmConsolidatedChangeSetInfo[] ChangeSetInfos { get; set; }
		
		[DataMember(Name="parentInfos", Order=3)]
		public ScmConsolidatedParentInfo[] ParentInfos { get; set; }
		
		[DataMember(Name="complete", Order=4)]
		public bool Complete { get; set; }
		
		/// <summary>
		/// InaccessibleCount is a long here, while the outer report's inaccessibleComponentCount is
		/// an int.
		/// </summary>
		[DataMember(Name="inaccessibleCount", Order=5)]
		public long InaccessibleCount { get; set; }
		
		/// <summary>
		/// NextPageDescriptor is an int that reads 0 when absent.
		/// </summary>
		[DataMember(Name="nextPageDescriptor", Order=6)]
		public int NextPageDescriptor { get; set; }
		
		[DataMember(Name="componentName", Order=7)]
		public string ComponentName { get; set; }
		
		[DataMember(Name="componentId", Order=8)]
		public string ComponentId { get; set; }
	}
}
