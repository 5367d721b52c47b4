namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to an Auditable item, implemented by AuditableHandle (ids only) and by the full
	/// Auditable record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IAuditableHandle : IManagedItemHandle
	{
	}
}
