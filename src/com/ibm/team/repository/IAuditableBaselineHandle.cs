namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to an AuditableBaseline item, implemented by AuditableBaselineHandle (ids only) and
	/// by the full AuditableBaseline record, so a member of this type may hold either; the wire
	/// object names which through its type name.
	/// </summary>
	public interface IAuditableBaselineHandle : IAuditableHandle
	{
	}
}
