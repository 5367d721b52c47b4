namespace com.ibm.team.process {

	/// <summary>
	/// Reference to a ProcessArea item, implemented by ProcessAreaHandle (ids only) and by the full
	/// ProcessArea record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IProcessAreaHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
