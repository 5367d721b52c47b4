/*
 * Describes one change inside a consolidated report: its change set id, a numeric kind, before and
 * after states, merge states, and links to neighbouring changes given as int arrays.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmConsolidatedChangeInfo : Value {
		[DataMember(Name="changeSetId", Order=1)]
		public string ChangeSetId { get; set; }
		
		[DataMember(Name="kind", Order=2)]
		public int Kind { get; set; }
		
		[DataMember(Name="beforeState", Order=3)]
		public ScmConsolidatedStateInfo BeforeState { get; set; }
		
		[DataMember(Name="afterState", Order=4)]
		public ScmConsolidatedStateInfo AfterState { get; set; }
		
		[DataMember(Name="mergeStates", Order=5)]
		public ScmConsolidatedStateInfo[] MergeStates { get; set; }
		
		/// <summary>
		/// PredecessorIndices and SucessorIndices hold int positions rather than string ids; their
		/// wire names must match the input keys exactly, as written, to bind.
		/// </summary>
		[DataMember(Name="predecessorIndices", Order=6)]
		public int[] PredecessorIndices { get; set; }
		
		[DataMember(Name="sucessorIndices", Order=7)]
		public int[] SucessorIndices { get; set; }
	}
}
