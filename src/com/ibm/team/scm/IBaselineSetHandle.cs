namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a BaselineSet item, implemented by BaselineSetHandle (ids only) and by the full
	/// BaselineSet record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IBaselineSetHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
