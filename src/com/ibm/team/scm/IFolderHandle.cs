namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a Folder item, implemented by FolderHandle (ids only) and by the full Folder
	/// record, so a member of this type may hold either; the wire object names which through its
	/// type name.
	/// </summary>
	public interface IFolderHandle : IVersionableHandle
	{
	}
}
