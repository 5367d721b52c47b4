namespace com.ibm.team.build {

	/// <summary>
	/// Reference to a BuildResultContributions item, implemented by BuildResultContributionsHandle
	/// (ids only) and by the full BuildResultContributions record, so a member of this type may
	/// hold either; the wire object names which through its type name.
	/// </summary>
	public interface IBuildResultContributionsHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
