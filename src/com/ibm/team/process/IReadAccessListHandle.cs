namespace com.ibm.team.process {

	/// <summary>
	/// Reference to a ReadAccessList item, implemented by ReadAccessListHandle (ids only) and by
	/// the full ReadAccessList record, so a member of this type may hold either; the wire object
	/// names which through its type name.
	/// </summary>
	public interface IReadAccessListHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
