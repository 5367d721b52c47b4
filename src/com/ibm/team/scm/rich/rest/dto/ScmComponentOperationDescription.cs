/*
 * Describes one operation applied to a component: the change sets and baselines added or removed,
 * the resulting and backup baselines, and the source workspace's id, name and stream flag.
 */
using System.ComponentModel;
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;


namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmComponentOperationDescription : Value {
		[DataMember(Name="addedChangeSets", Order=1)]
		public ScmWorkspaceHistoryChangeSet[] AddedChangeSets { get; set; }
		
		[DataMember(Name="backupBaseline", Order=2)]
		public ScmBaseline BackupBaseline { get; set; }
		
		[DataMember(Name="baseline", Order=3)]
		public ScmBaseline Baseline { get; set; }
		
		[DataMember(Name="component", Order=4)]
		public ScmComponent Component { get; set; }
		
		/// <summary>
		/// Operation is a plain string; this type enforces no set of allowed values.
		/// </summary>
		[DataMember(Name="operation", Order=5)]
		public string Operation { get; set; }
		
		[DataMember(Name="removedBaselines", Order=6)]
		public ScmBaseline[] RemovedBaselines { get; set; }
		
		[DataMember(Name="removedChangeSets", Order=7)]
		public ScmWorkspaceHistoryChangeSet[] RemovedChangeSets { get; set; }
		
		[DataMember(Name="sourceWorkspaceItemId", Order=8)]
		public string SourceWorkspaceItemId { get; set; }

		/// <summary>
		/// SourceIsStream and BasisChanged read as false when omitted, which cannot be told apart
		/// from an explicit false.
		/// </summary>
		[DataMember(Name = "sourceIsStream", Order = 9)]
		public bool SourceIsStream { get; set; }
		
		[DataMember(Name="sourceName", Order=10)]
		public string SourceName { get; set; }

		[DataMember(Name = "basisChanged", Order = 11)]
		public bool BasisChanged { get; set; }
		
		/// <summary>
		/// AdditionalDetailsJSON stays a string after deserialization, so its contents must be
		/// decoded separately.
		/// </summary>
		[DataMember(Name="additionalDetailsJSON", Order=12)]
		public string AdditionalDetailsJSON { get; set; }
	}
}
