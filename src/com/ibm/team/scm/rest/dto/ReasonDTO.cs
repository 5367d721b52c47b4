/*
 * Pairs a label string with a location string under the data contract namespace; both stay null
 * when missing from the input.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rest.dto")]
	public class ReasonDTO : Value {
		[DataMember(Name="label", Order=1)]
		public string Label { get; set; }
		
		[DataMember(Name="location", Order=2)]
		public string Location { get; set; }
	}
}
