namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a SimpleItem item, implemented by SimpleItemHandle (ids only) and by the full
	/// SimpleItem record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface ISimpleItemHandle : IManagedItemHandle
	{
	}
}
