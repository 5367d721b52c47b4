namespace com.ibm.team.process {

	/// <summary>
	/// Reference to a ProjectArea item, implemented by ProjectAreaHandle (ids only) and by the full
	/// ProjectArea record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IProjectAreaHandle : IProcessAreaHandle
	{
	}
}
