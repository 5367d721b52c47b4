/*
 * Describes a change set: its comment, author id, component id, context handle and modification
 * date, plus nested arrays of reasons, individual ScmChange entries and links.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmChangeSet : Value {
		[DataMember(Name="itemId", Order=1)]
		public string ItemId { get; set; }
		
		[DataMember(Name="comment", Order=2)]
		public string Comment { get; set; }
		
		/// <summary>
		/// DateModified arrives as an unparsed string; converting it to a date is left to the
		/// caller.
		/// </summary>
		[DataMember(Name="dateModified", Order=3)]
		public string DateModified { get; set; }
		
		[DataMember(Name="reasons", Order=4)]
		public ScmReason[] Reasons { get; set; }
		
		[DataMember(Name="changes", Order=5)]
		public ScmChange[] Changes { get; set; }
		
		[DataMember(Name="componentItemId", Order=6)]
		public string ComponentItemId { get; set; }
		
		[DataMember(Name="context", Order=7)]
		public ScmHandle Context { get; set; }
		
		[DataMember(Name="authorId", Order=8)]
		public string AuthorId { get; set; }
		
		[DataMember(Name="oslcLinks", Order=9)]
		public ScmOslcLink[] OslcLinks { get; set; }
	}
}
