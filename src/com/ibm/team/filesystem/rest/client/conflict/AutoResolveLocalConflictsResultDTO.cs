/*
 * Data contract returning a cancelled flag, a count of resolved conflicts and a sandbox update
 * dilemma.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.conflict {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.conflict")]
	public class AutoResolveLocalConflictsResultDTO : Value {
		[DataMember(Name="cancelled", Order=1)]
		public bool Cancelled { get; set; }

		/// <summary>
		/// The count reads as 0 when the key is missing, the same as a run that resolved nothing.
		/// </summary>
		[DataMember(Name="numberConflictsResolved", Order=2)]
		public int NumberConflictsResolved { get; set; }
		
		[DataMember(Name="sandboxUpdateDilemma", Order=3)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
	}
}
