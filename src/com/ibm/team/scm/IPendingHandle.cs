namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a Pending item, implemented by PendingHandle (ids only) and by the full Pending
	/// record, so a member of this type may hold either; the wire object names which through its
	/// type name.
	/// </summary>
	public interface IPendingHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
