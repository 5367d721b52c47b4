namespace com.ibm.team.process {

	/// <summary>
	/// Reference to an IterationType item, implemented by IterationTypeHandle (ids only) and by the
	/// full IterationType record, so a member of this type may hold either; the wire object names
	/// which through its type name.
	/// </summary>
	public interface IIterationTypeHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
