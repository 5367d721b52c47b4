namespace com.ibm.team.process {

	/// <summary>
	/// Reference to an AccessGroup item, implemented by AccessGroupHandle (ids only) and by the full
	/// AccessGroup record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IAccessGroupHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
