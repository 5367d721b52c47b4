/*
 * The base for file and symbolic-link items, adding a name, a parent id and a properties array to
 * the unmanaged item.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm {
	[DataContract(Namespace="com.ibm.team.scm")]
	public class Versionable : com.ibm.team.repository.UnmanagedItem, IVersionableHandle {
		[DataMember(Name="name",Order=1)]
		public string Name { get; set; }
		[DataMember(Name="parentId",Order=2)]
		public string ParentId { get; set; }
		[DataMember(Name="properties",Order=3)]
		public Property[] Properties { get; set; }
	}
}
