namespace com.ibm.team.build {

	/// <summary>
	/// Reference to a BuildAverageData item, implemented by BuildAverageDataHandle (ids only) and
	/// by the full BuildAverageData record, so a member of this type may hold either; the wire
	/// object names which through its type name.
	/// </summary>
	public interface IBuildAverageDataHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
