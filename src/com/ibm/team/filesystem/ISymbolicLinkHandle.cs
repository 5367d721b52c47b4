namespace com.ibm.team.filesystem {

	/// <summary>
	/// Reference to a SymbolicLink item, implemented by SymbolicLinkHandle; the wire object names
	/// the class through its type name.
	/// </summary>
	public interface ISymbolicLinkHandle : com.ibm.team.scm.IVersionableHandle
	{
	}
}
