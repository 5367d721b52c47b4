namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to an UnmanagedItem item, implemented by UnmanagedItemHandle (ids only) and by the
	/// full UnmanagedItem record, so a member of this type may hold either; the wire object names
	/// which through its type name.
	/// </summary>
	public interface IUnmanagedItemHandle : IItemHandle
	{
	}
}
