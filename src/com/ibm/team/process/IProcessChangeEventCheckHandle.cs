namespace com.ibm.team.process {

	/// <summary>
	/// Reference to a ProcessChangeEventCheck item, implemented by ProcessChangeEventCheckHandle
	/// (ids only) and by the full ProcessChangeEventCheck record, so a member of this type may hold
	/// either; the wire object names which through its type name.
	/// </summary>
	public interface IProcessChangeEventCheckHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
