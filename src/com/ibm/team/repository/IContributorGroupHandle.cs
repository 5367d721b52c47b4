namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a ContributorGroup item, implemented by ContributorGroupHandle (ids only) and
	/// by the full ContributorGroup record, so a member of this type may hold either; the wire
	/// object names which through its type name.
	/// </summary>
	public interface IContributorGroupHandle : IAuditableHandle
	{
	}
}
