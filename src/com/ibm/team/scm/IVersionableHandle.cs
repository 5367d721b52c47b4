namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a Versionable item, implemented by VersionableHandle (ids only) and by the full
	/// Versionable record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IVersionableHandle : com.ibm.team.repository.IUnmanagedItemHandle
	{
	}
}
