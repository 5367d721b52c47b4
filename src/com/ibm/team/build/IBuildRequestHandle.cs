namespace com.ibm.team.build {

	/// <summary>
	/// Reference to a BuildRequest item, implemented by BuildRequestHandle (ids only) and by the
	/// full BuildRequest record, so a member of this type may hold either; the wire object names
	/// which through its type name.
	/// </summary>
	public interface IBuildRequestHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
