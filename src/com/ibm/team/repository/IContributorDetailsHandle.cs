namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a ContributorDetails item, implemented by ContributorDetailsHandle (ids only)
	/// and by the full ContributorDetails record, so a member of this type may hold either; the
	/// wire object names which through its type name.
	/// </summary>
	public interface IContributorDetailsHandle : IAuditableHandle
	{
	}
}
