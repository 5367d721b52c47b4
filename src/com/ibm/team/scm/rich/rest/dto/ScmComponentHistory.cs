/*
 * Pairs a component item id and a context handle with an array of ScmHistoryEntry records,
 * serialized in the order componentItemId, context, historyEntries.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmComponentHistory : Value {
		[DataMember(Name="componentItemId", Order=1)]
		public string ComponentItemId { get; set; }
		
		[DataMember(Name="context", Order=2)]
		public ScmHandle Context { get; set; }
		
		[DataMember(Name="historyEntries", Order=3)]
		public ScmHistoryEntry[] HistoryEntries { get; set; }
	}
}
