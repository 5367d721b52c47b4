/*
 * Groups QueryDTO entries under one scope, given as an int plus the scope item's id and name; a
 * missing scope reads as 0, so 0 cannot be told apart from an absent value.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class ScopedQueriesDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "scope", Order=1)]
			public int  Scope {
				get; set; } 
			
			[DataMember(Name = "scopeItemId", Order=2)]
			public string  ScopeItemId {
				get; set; } 
			
			[DataMember(Name = "scopeName", Order=3)]
			public string  ScopeName {
				get; set; } 
			
			[DataMember(Name = "queries", Order=4)]
			public QueryDTO[]  Queries {
				get; set; } 
			
				}

}
