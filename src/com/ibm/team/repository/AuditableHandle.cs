/*
 * Handle level between ManagedItemHandle and the auditable-item handles; it adds no fields.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository {

	[DataContract( Namespace="com.ibm.team.repository")]
	public class AuditableHandle : ManagedItemHandle, IAuditableHandle
	{
	}
}
