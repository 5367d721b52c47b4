namespace com.ibm.team.build {

	/// <summary>
	/// Reference to a BuildEngine item, implemented by BuildEngineHandle (ids only) and by the full
	/// BuildEngine record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IBuildEngineHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
