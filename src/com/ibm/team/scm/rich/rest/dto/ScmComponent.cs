/*
 * Describes a component by item id and name, with its root folder id, initial baseline id, owner
 * handle and a modification date kept as a string.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmComponent : Value {
		[DataMember(Name="itemId", Order=1)]
		public string ItemId { get; set; }
		
		[DataMember(Name="name", Order=2)]
		public string Name { get; set; }
		
		[DataMember(Name="rootFolderId", Order=3)]
		public string RootFolderId { get; set; }
		
		[DataMember(Name="initialBaselineId", Order=4)]
		public string InitialBaselineId { get; set; }
		
		/// <summary>
		/// Owner is an ScmHandle, not an id string like the other references in this type.
		/// </summary>
		[DataMember(Name="owner", Order=5)]
		public ScmHandle Owner { get; set; }
		
		[DataMember(Name="dateModified", Order=6)]
		public string DateModified { get; set; }
	}
}
