using System.Runtime.Serialization;

namespace com.ibm.team.repository.dtos {

	/// <summary>
	/// Base of every data transfer object a service call sends or returns. It carries no members of
	/// its own: a reply names the concrete class (by its DataContract namespace and class name), and
	/// the reader builds that class wherever a member or return value is typed as Value.
	/// </summary>
	[DataContract( Namespace="com.ibm.team.repository.dtos")]
	public class Value
	{
	}
}
