namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a Contributor item, implemented by ContributorHandle (ids only) and by the full
	/// Contributor record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IContributorHandle : IAuditableHandle
	{
	}
}
