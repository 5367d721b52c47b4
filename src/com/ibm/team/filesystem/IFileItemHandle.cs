namespace com.ibm.team.filesystem {

	/// <summary>
	/// Reference to a FileItem item, implemented by FileItemHandle (ids only) and by the full
	/// FileItem record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IFileItemHandle : com.ibm.team.scm.IVersionableHandle
	{
	}
}
