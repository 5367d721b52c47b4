/*
 * Wraps an array of workspace list items under the wire key items; a missing key leaves Items
 * null.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rest.dto")]
	public class WorkspaceListDTO : Virtual {
		[DataMember(Name="items", Order=1)]
		public WorkspaceListItemDTO[] Items { get; set; }
	}
}
