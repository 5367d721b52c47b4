/*
 * Carries one page of query results: start index, total and estimated counts, limit, a string
 * token, column headers, rows and problems.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class ResultSetDTO : com.ibm.team.repository.dtos.Value {
	
		
			/// <summary>
			/// All four counters are plain ints, so a missing member reads as 0; nothing here
			/// checks that Rows fits within Limit.
			/// </summary>
			[DataMember(Name = "startIndex", Order=1)]
			public int  StartIndex {
				get; set; } 
			
			[DataMember(Name = "totalCount", Order=2)]
			public int  TotalCount {
				get; set; } 
			
			[DataMember(Name = "estimatedTotal", Order=3)]
			public int  EstimatedTotal {
				get; set; } 
			
			[DataMember(Name = "limit", Order=4)]
			public int  Limit {
				get; set; } 
			
			[DataMember(Name = "token", Order=5)]
			public string  Token {
				get; set; } 
			
			[DataMember(Name = "headers", Order=6)]
			public ColumnHeaderDTO[]  Headers {
				get; set; } 
			
			[DataMember(Name = "rows", Order=7)]
			public ResultRowDTO[]  Rows {
				get; set; } 
			
			[DataMember(Name = "problems", Order=8)]
			public StatusDTO[]  Problems {
				get; set; } 
			
				}

}
