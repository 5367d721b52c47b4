/*
 * An Item marked as unmanaged, adding no members of its own.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.repository {
	[DataContract(Namespace="com.ibm.team.repository")]
	public class UnmanagedItem : Item, IUnmanagedItemHandle {
	}
}
