/*
 * Splits access groups into full ScmAccessGroup records and a separate string array under
 * unreadableAccessGroups, whose entries carry no name or description here.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmAccessGroupList : Value {
		[DataMember(Name="accessGroups", Order=1)]
		public ScmAccessGroup[] AccessGroups { get; set; }
		
		[DataMember(Name="unreadableAccessGroups", Order=2)]
		public string[] UnreadableAccessGroups { get; set; }
	}
}
