/*
 * Describes a baseline with its component, creator, comment, name and two identifiers, Id and
 * ItemId, which are separate members and can hold different values.
 */
using System.ComponentModel;
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmBaseline : Value {
		[DataMember(Name="id", Order=1)]
		public string Id { get; set; }
		
		[DataMember(Name="comment", Order=2)]
		public string Comment { get; set; }
		
		[DataMember(Name="component", Order=3)]
		public ScmComponent Component { get; set; }
		
		/// <summary>
		/// CreationDate is a long, unlike the string dateModified members on other types in this
		/// namespace, so it arrives as a number.
		/// </summary>
		[DataMember(Name="creationDate", Order=4)]
		public long CreationDate { get; set; }
		
		[DataMember(Name="creator", Order=5)]
		public ScmContributor Creator { get; set; }
		
		[DataMember(Name="itemId", Order=6)]
		public string ItemId { get; set; }
		
		[DataMember(Name="name", Order=7)]
		public string Name { get; set; }
	}
}
