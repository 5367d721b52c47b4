using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	/// <summary>
	/// A custom attribute a search filters on: the attribute's name and, when set, the value it
	/// must have.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmCustomAttributeFilter : Value {
		[DataMember(Name="name", Order=1)]
		public string Name { get; set; }

		[DataMember(Name="stringValue", Order=2)]
		public string StringValue { get; set; }
	}
}
