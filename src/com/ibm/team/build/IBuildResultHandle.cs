namespace com.ibm.team.build {

	/// <summary>
	/// Reference to a BuildResult item, implemented by BuildResultHandle (ids only) and by the full
	/// BuildResult record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IBuildResultHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
