namespace com.ibm.team.process {

	/// <summary>
	/// Reference to an Iteration item, implemented by IterationHandle (ids only) and by the full
	/// Iteration record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IIterationHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
