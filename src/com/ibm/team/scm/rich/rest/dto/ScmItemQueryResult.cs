using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	/// <summary>
	/// The items an item query found, each of the rich type of the queried item type (e.g.
	/// ScmBaseline, ScmWorkspace2).
	/// </summary>
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmItemQueryResult : Value {
		[DataMember(Name="items", Order=1)]
		public Value[] Items { get; set; }
	}
}
