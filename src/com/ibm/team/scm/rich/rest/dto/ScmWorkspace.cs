/*
 * Describes a workspace by item id, name, description, owner handle and a modification date
 * string, together with a Stream bool.
 */
using System.ComponentModel;
using System.IO;
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmWorkspace : Value {
		[DataMember(Name="name", Order=1)]
		public string Name { get; set; }
		
		[DataMember(Name="owner", Order=2)]
		public ScmHandle Owner { get; set; }
		
		[DataMember(Name="dateModified", Order=3)]
		public string DateModified { get; set; }
		
		[DataMember(Name="description", Order=4)]
		public string Description { get; set; }
		
		[DataMember(Name="itemId", Order=5)]
		public string ItemId { get; set; }
		
		/// <summary>
		/// Stream is false when the key is missing from the input, the same as an explicit false.
		/// </summary>
		[DataMember(Name="stream", Order=6)]
		public bool Stream { get; set; }
	}
}
