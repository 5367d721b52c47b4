/*
 * The handle counterpart of UnmanagedItem, adding no members of its own.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.repository {
	[DataContract(Namespace="com.ibm.team.repository")]
	public class UnmanagedItemHandle : ItemHandle, IUnmanagedItemHandle {
	}
}
