namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a Suspended item, implemented by SuspendedHandle (ids only) and by the full
	/// Suspended record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface ISuspendedHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
