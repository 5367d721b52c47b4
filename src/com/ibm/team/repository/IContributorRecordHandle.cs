namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a ContributorRecord item, implemented by ContributorRecordHandle (ids only) and
	/// by the full ContributorRecord record, so a member of this type may hold either; the wire
	/// object names which through its type name.
	/// </summary>
	public interface IContributorRecordHandle : IAuditableHandle
	{
	}
}
