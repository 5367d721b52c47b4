/*
 * An empty data contract; serializing it writes only its contract name and type.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	[DataContract(Name = "ComponentOperationDescriptorOption", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentOperationDescriptorOption : com.ibm.team.repository.dtos.Value
	{
	}
}
