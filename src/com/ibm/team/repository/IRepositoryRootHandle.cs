namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a RepositoryRoot item, implemented by RepositoryRootHandle (ids only) and by
	/// the full RepositoryRoot record, so a member of this type may hold either; the wire object
	/// names which through its type name.
	/// </summary>
	public interface IRepositoryRootHandle : IAuditableHandle
	{
	}
}
