namespace com.ibm.team.build {

	/// <summary>
	/// Reference to a BuildEngineActivity item, implemented by BuildEngineActivityHandle (ids only)
	/// and by the full BuildEngineActivity record, so a member of this type may hold either; the
	/// wire object names which through its type name.
	/// </summary>
	public interface IBuildEngineActivityHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
