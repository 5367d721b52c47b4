namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a FolderLastModifiedInWorkspaceEntry item, implemented by
	/// FolderLastModifiedInWorkspaceEntryHandle (ids only) and by the full
	/// FolderLastModifiedInWorkspaceEntry record, so a member of this type may hold either; the
	/// wire object names which through its type name.
	/// </summary>
	public interface IFolderLastModifiedInWorkspaceEntryHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
