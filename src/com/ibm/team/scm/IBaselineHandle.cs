namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a Baseline item, implemented by BaselineHandle (ids only) and by the full
	/// Baseline record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IBaselineHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
