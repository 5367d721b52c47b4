namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a ContributorSCMRecord item, implemented by ContributorSCMRecordHandle (ids
	/// only) and by the full ContributorSCMRecord record, so a member of this type may hold either;
	/// the wire object names which through its type name.
	/// </summary>
	public interface IContributorSCMRecordHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
