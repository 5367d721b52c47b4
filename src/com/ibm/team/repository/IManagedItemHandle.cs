namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a ManagedItem item, implemented by ManagedItemHandle (ids only) and by the full
	/// ManagedItem record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IManagedItemHandle : IItemHandle
	{
	}
}
