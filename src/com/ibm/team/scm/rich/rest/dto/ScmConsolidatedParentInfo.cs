/*
 * Links one parent item id to an int array under affectedItemIndices, giving positions rather than
 * item ids.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmConsolidatedParentInfo : Value {
		[DataMember(Name="itemId", Order=1)]
		public string ItemId { get; set; }
		
		[DataMember(Name="affectedItemIndices", Order=2)]
		public int[] AffectedItemIndices { get; set; }
	}
}
