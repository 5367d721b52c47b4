namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a Component item, implemented by ComponentHandle (ids only) and by the full
	/// Component record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IComponentHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
