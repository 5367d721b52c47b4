namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a ChangeSet item, implemented by ChangeSetHandle (ids only) and by the full
	/// ChangeSet record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IChangeSetHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
