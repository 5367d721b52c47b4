/*
 * Describes the consolidated changes to one item: its handle, a numeric kind and merge count, a
 * single-line-of-descent flag, unique starting and ending state strings, arrays of names and
 * parent ids, and the individual changes.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmConsolidatedItemChanges : Value {
		[DataMember(Name="handle", Order=1)]
		public ScmHandle Handle { get; set; }
		
		[DataMember(Name="mergeCount", Order=2)]
		public int MergeCount { get; set; }
		
		[DataMember(Name="kind", Order=3)]
		public int Kind { get; set; }
		
		[DataMember(Name="singleLineOfDescent", Order=4)]
		public bool SingleLineOfDescent { get; set; }
		
		/// <summary>
		/// UniqueStartingState and UniqueEndingState are separate strings that stay null when
		/// omitted.
		/// </summary>
		[DataMember(Name="uniqueStartingState", Order=5)]
		public string UniqueStartingState { get; set; }
		
		[DataMember(Name="uniqueEndingState", Order=6)]
		public string UniqueEndingState { get; set; }
		
		[DataMember(Name="parentIds", Order=7)]
		public string[] ParentIds { get; set; }
		
		[DataMember(Name="names", Order=8)]
		public string[] Names { get; set; }
		
		[DataMember(Name="changes", Order=9)]
		public ScmConsolidatedChangeInfo[] Changes { get; set; }
		
		/// <summary>
		/// The four index members are ints that default to 0 when absent, so a missing value reads
		/// the same as index 0; they sit beside the Names and ParentIds arrays, but no bound is
		/// checked here.
		/// </summary>
		[DataMember(Name="initialNameIndex", Order=10)]
		public int InitialNameIndex { get; set; }
		
		[DataMember(Name="finalNameIndex", Order=11)]
		public int FinalNameIndex { get; set; }
		
		[DataMember(Name="initialParentIndex", Order=12)]
		public int InitialParentIndex { get; set; }
		
		[DataMember(Name="finalParentIndex", Order=13)]
		public int FinalParentIndex { get; set; }
	}
}
