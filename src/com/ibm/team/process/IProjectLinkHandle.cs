namespace com.ibm.team.process {

	/// <summary>
	/// Reference to a ProjectLink item, implemented by ProjectLinkHandle (ids only) and by the full
	/// ProjectLink record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IProjectLinkHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
