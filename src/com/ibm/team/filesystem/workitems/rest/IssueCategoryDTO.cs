/*
 * An issue category: an int type code paired with a text description.
 */
using System.Runtime.Serialization;
using System;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class IssueCategoryDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="type",Order=1)]
		public int Type { get; set; }
		[DataMember(Name="description",Order=2)]
		public string Description { get; set; }
	}
}
