/*
 * Handle counterpart of ManagedItem; it adds no fields to ItemHandle, only a contract type.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository {

	[DataContract( Namespace="com.ibm.team.repository")]
	public class ManagedItemHandle : ItemHandle, IManagedItemHandle
	{
	}
}
