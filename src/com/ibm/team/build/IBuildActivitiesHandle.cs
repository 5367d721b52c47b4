namespace com.ibm.team.build {

	/// <summary>
	/// Reference to a BuildActivities item, implemented by BuildActivitiesHandle (ids only) and by
	/// the full BuildActivities record, so a member of this type may hold either; the wire object
	/// names which through its type name.
	/// </summary>
	public interface IBuildActivitiesHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
