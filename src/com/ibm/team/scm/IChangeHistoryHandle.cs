namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a ChangeHistory item, implemented by ChangeHistoryHandle (ids only) and by the
	/// full ChangeHistory record, so a member of this type may hold either; the wire object names
	/// which through its type name.
	/// </summary>
	public interface IChangeHistoryHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
