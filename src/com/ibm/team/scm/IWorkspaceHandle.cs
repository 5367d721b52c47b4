namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a Workspace item, implemented by WorkspaceHandle (ids only) and by the full
	/// Workspace record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IWorkspaceHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
