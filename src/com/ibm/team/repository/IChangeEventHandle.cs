namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a ChangeEvent item, implemented by ChangeEventHandle (ids only) and by the full
	/// ChangeEvent record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IChangeEventHandle : ISimpleItemHandle
	{
	}
}
