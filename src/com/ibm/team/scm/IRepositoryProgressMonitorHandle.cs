namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a RepositoryProgressMonitor item, implemented by
	/// RepositoryProgressMonitorHandle (ids only) and by the full RepositoryProgressMonitor record,
	/// so a member of this type may hold either; the wire object names which through its type name.
	/// </summary>
	public interface IRepositoryProgressMonitorHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
